// Stand-in for Unity's UnityEngine.Application: data folders from settings, platform Android,
// URLs are logged, and Quit runs the quit path for the host.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android,
    }

    public static class Application
    {
        static Application()
        {
            Engine.OnReset += () => HasQuit = false;
        }

        // Setting UNITY_PERSISTENT_DATA_PATH, else a folder beside the program; created on use.
        public static string persistentDataPath
        {
            get
            {
                string path = Setting("UNITY_PERSISTENT_DATA_PATH", "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // Setting UNITY_DATA_PATH, else the Data folder beside the program (it stands for the APK).
        public static string dataPath => Setting("UNITY_DATA_PATH", "Data");

        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static string identifier => "com.example.game";

        public static int targetFrameRate { get; set; } = -1;

        // True once Quit has run; the host stops when it sees it.
        public static bool HasQuit { get; private set; }

        private static string Setting(string name, string folder)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? Path.Combine(AppContext.BaseDirectory, folder) : value;
        }

        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("[OpenURL] " + url);
        }

        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            HasQuit = true;
        }
    }
}
