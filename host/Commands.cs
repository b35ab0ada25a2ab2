using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

namespace Host
{
    // The host's typed commands (see DESIGN.md): tap, type, wait, key, screen, quit.
    public class Commands
    {
        // The game has quit (the quit command, or back at the root screen).
        public bool Quit => Application.HasQuit;

        // Starts the time server replacement, hands the scene table to the engine and loads "start".
        public static Commands Boot()
        {
            Engine.SceneTable = Scenes.Build;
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
                        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                        Engine.Settle();
                        break;
                    case "screen":
                        Console.WriteLine(Screen());
                        break;
                    case "quit":
                        Application.Quit();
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
            Component component = Active(type).ElementAtOrDefault(index);
            if (component == null)
            {
                throw new InvalidOperationException("no active " + target);
            }
            MethodInfo info = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
            if (info == null)
            {
                throw new InvalidOperationException("no method " + method + " with " + args.Length + " arguments on " + type.Name);
            }
            ParameterInfo[] parameters = info.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                values[i] = Convert(args[i], parameters[i].ParameterType);
            }
            info.Invoke(component, values);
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
                System.Type type = assembly.GetType(name);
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
