using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The host's typed commands (see DESIGN.md): tap, press, type, wait, key, screen, quit, pause, resume.
    public class Commands
    {
        // The game has quit (the quit command, or back at the root screen).
        public bool Quit => Application.HasQuit;

        // Starts the time server replacement, hands the scene table to the engine and loads "start".
        public static Commands Boot()
        {
            Engine.SceneTable = Scenes.Build;
            // The floating texts are decoration: a tap does not wait for them to rise and fade.
            DG.Tweening.DOTween.Unawaited = target => target is Component c && c.GetComponentInParent<ClicksTextController>() != null;
            TimeServer.Start();
            UnityEngine.SceneManagement.SceneManager.LoadScene("start");
            Engine.Settle();
            return new Commands();
        }

        public void Shutdown()
        {
            TimeServer.Stop();
        }

        public void Run(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            try
            {
                switch (words[0])
                {
                    case "tap":
                        Tap(words[1], words[2], words.Skip(3).ToArray());
                        break;
                    case "press":
                        Press(words[1], words[2], words.Skip(3).ToArray());
                        break;
                    case "type":
                        Type(words.Skip(1).ToArray());
                        break;
                    case "wait":
                        Engine.RunFrames((int)Math.Ceiling(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.Step));
                        break;
                    case "key":
                        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
                        Input.PressKey(key);
                        // A tap on the screen (Mouse0) is one frame: the game moves on only in the player's waits.
                        if (key == KeyCode.Mouse0)
                        {
                            Engine.Frame();
                        }
                        else
                        {
                            Engine.Settle();
                        }
                        break;
                    case "screen":
                        Console.WriteLine(Screen());
                        break;
                    case "quit":
                        Application.Quit();
                        break;
                    case "pause":
                        // The phone's home button: the app loses focus and pauses (the game saves).
                        Engine.SendToAll("OnApplicationFocus", false);
                        Engine.SendToAll("OnApplicationPause", true);
                        Engine.Settle();
                        break;
                    case "resume":
                        Engine.SendToAll("OnApplicationPause", false);
                        Engine.SendToAll("OnApplicationFocus", true);
                        Engine.Settle();
                        break;
                    default:
                        Console.WriteLine("unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("command failed: " + line + ": " + (e.InnerException ?? e).Message);
            }
        }

        // The scene's button wiring: the public method on the n-th active component of the type,
        // then frames until tweens and coroutines have settled.
        public void Tap(string target, string method, params string[] args)
        {
            Call(target, method, args);
            Engine.Settle();
        }

        // The same button pressed while a round runs on: the call, then one frame.
        public void Press(string target, string method, params string[] args)
        {
            Call(target, method, args);
            Engine.Frame();
        }

        private static void Call(string target, string method, string[] args)
        {
            string[] parts = target.Split('#');
            int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            System.Type type = FindType(parts[0]);
            MethodInfo info = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
            if (info == null)
            {
                throw new InvalidOperationException("no method " + method + " with " + args.Length + " arguments on " + type.Name);
            }
            Component component = Active(type).Where(c => !Covered(Wired(c, method) ?? c)).ElementAtOrDefault(index);
            if (component == null)
            {
                throw new InvalidOperationException("no active " + target + " that a tap reaches");
            }
            ParameterInfo[] parameters = info.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                values[i] = Convert(args[i], parameters[i].ParameterType);
            }
            Button button = args.Length == 0 ? Wired(component, method) : null;
            if (button != null)
            {
                // The button wired to the method: listeners added at run time (a tutorial's) hear the click too.
                button.Press();
            }
            else
            {
                info.Invoke(component, values);
            }
        }

        // The active button whose click calls the component's method, if the scene wires one.
        private static Button Wired(Component component, string method)
        {
            return Active(typeof(Button)).Cast<Button>().FirstOrDefault(b => b.onClick.Calls(component, method));
        }

        // The raycaster's part: while the tutorial's overlay is shown, it takes every tap but those on
        // the tutorial's own parts and on the target it lifts above it (a canvas of its own, sorted above).
        private static bool Covered(Component c)
        {
            if (!Active(typeof(TutorialUI)).Any(ui => ui.GetComponent<Canvas>().enabled) || c.GetComponentInParent<TutorialUI>() != null)
            {
                return false;
            }
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && canvas.overrideSorting && canvas.sortingOrder > 0)
                {
                    return false;
                }
            }
            return true;
        }

        // The keyboard: sets the text of the n-th active input field.
        public void Type(params string[] words)
        {
            int index = 0;
            if (words.Length > 0 && words[0].StartsWith("#"))
            {
                index = int.Parse(words[0].Substring(1));
                words = words.Skip(1).ToArray();
            }
            TMP_InputField field = Active(typeof(TMP_InputField)).Cast<TMP_InputField>().ElementAtOrDefault(index);
            if (field == null)
            {
                throw new InvalidOperationException("no active input field #" + index);
            }
            field.SetTextFromKeyboard(string.Join(" ", words));
            Engine.Settle();
        }

        // The renderer's stand-in: the texts a person would see, in hierarchy order.
        public static string Screen()
        {
            List<string> lines = new List<string>();
            foreach (Component c in Active(typeof(TMP_Text)).Concat(Active(typeof(TMP_InputField))).OrderBy(Order))
            {
                string text = c is TMP_Text t ? t.text : "[" + ((TMP_InputField)c).text + "]";
                if (!string.IsNullOrWhiteSpace(text) && Visible(c))
                {
                    lines.Add(text.Replace("\n", " / "));
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        // Active, enabled components of the type in hierarchy order.
        public static List<Component> Active(System.Type type)
        {
            return UnityEngine.Object.FindObjectsOfType(type).Cast<Component>()
                .Where(c => c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
                .OrderBy(Order).ToList();
        }

        // A disabled Canvas hides everything under it (screens and dialogs hide that way).
        private static bool Visible(Component c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled)
                {
                    return false;
                }
            }
            return true;
        }


        // A sort key of sibling indexes from the root down.
        private static string Order(Component c)
        {
            List<string> path = new List<string>();
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                path.Insert(0, t.GetSiblingIndex().ToString("D5"));
            }
            return string.Join(".", path);
        }

        private static System.Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // The UI's own parts go by their short names (tap Button Press).
                System.Type type = assembly.GetType(name) ?? assembly.GetType("UnityEngine.UI." + name);
                if (type != null && typeof(Component).IsAssignableFrom(type))
                {
                    return type;
                }
            }
            throw new InvalidOperationException("no component type " + name);
        }

        private static object Convert(string value, System.Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, value, true);
            }
            if (type == typeof(string))
            {
                return value;
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
