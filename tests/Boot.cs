using System;
using System.IO;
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
            return Commands.Boot();
        }

        public static string NewProfile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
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
    }
}
