using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Boots the game through the host's scene table, as the program does, each boot in a profile
    // folder of its own (a new temporary one unless given).
    public static class Boot
    {
        public static Commands Start(string profile = null)
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", profile ?? NewProfile());
            Engine.Reset();
            ClearGameStatics();
            return Commands.Boot();
        }

        // A new start is a new process on a phone: the game's static event registries (EventManager's
        // table, static events) start empty instead of holding the handlers of the last boot.
        private static void ClearGameStatics()
        {
            foreach (Type type in typeof(EventManager).Assembly.GetTypes())
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(null, null);
                    }
                }
            }
            ((IDictionary)typeof(EventManager).GetField("eventTable", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        }

        public static string NewProfile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // The host's log (Console.Out) while the action runs.
        public static string Log(Action action)
        {
            TextWriter output = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(output);
            }
            return log.ToString();
        }

        // The boot reaches the game scene once the bundles are in.
        public static Commands ToGame(string profile = null)
        {
            Commands commands = Start(profile);
            for (int i = 0; i < 20 && !GameSceneManager.Instance; i++)
            {
                Engine.Settle();
            }
            Assert.True(GameSceneManager.Instance && PlayerData.Instance.IsLoaded);
            return commands;
        }

        // The game scene past the ad consent's two dialogs.
        public static Commands PastConsent(string profile = null)
        {
            Commands commands = ToGame(profile);
            commands.Tap("GDPRDialog", "OnPositiveClicked");
            commands.Tap("GDPRDialog", "OnPositiveClicked");
            return commands;
        }
    }
}
