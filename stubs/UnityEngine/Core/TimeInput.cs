// Stand-in for Unity's UnityEngine.Time and Input (with host hooks), KeyCode and SendMessageOptions.
namespace UnityEngine
{
    // Advanced by Engine.Frame by one fixed step, so runs are repeatable.
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Mouse0 = 323
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    // The host presses keys and moves/presses the mouse; "down"/"up" flags last one frame.
    public static class Input
    {
        private static readonly System.Collections.Generic.HashSet<KeyCode> keysDown = new System.Collections.Generic.HashSet<KeyCode>();
        private static bool mouseHeld;
        private static bool mouseDown;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && (mouseDown || keysDown.Contains(KeyCode.Mouse0));
        }

        // Host hook: the key reads as pressed during the next frame.
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        // Host hook: moves the pointer; pressing the button gives a one-frame down flag.
        public static void SetMouse(Vector3 position, bool buttonDown)
        {
            mousePosition = position;
            if (buttonDown && !mouseHeld)
            {
                mouseDown = true;
            }
            mouseHeld = buttonDown;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = false;
        }

        internal static void Reset()
        {
            EndFrame();
            mouseHeld = false;
            mousePosition = Vector3.zero;
        }
    }
}
