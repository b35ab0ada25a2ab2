// Stand-in for Unity's UnityEngine.Screen and ScreenCapture: a fixed 1080x1920 portrait phone
// screen; a capture is a blank texture of that size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
    }
}
