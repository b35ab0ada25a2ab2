// Stand-in for Unity's UnityEngine.PlayerPrefs: key/value store kept in memory and in
// <persistentDataPath>/playerprefs.json (read on first use, written by Save, which quit calls).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Holds all keys in one lazily loaded store of three typed dictionaries. The store is read
    /// from the JSON file on the first access after start or after an engine reset, and it is
    /// written back only by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            WriteIndented = true,
        };

        private static Store store;

        static PlayerPrefs()
        {
            // A reset forgets the memory; the next use reads the file of the current data path.
            Engine.OnReset += () => store = null;
        }

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Store Data
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), Options)
                        : new Store();
                }
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.Ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.Floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.Strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Data.Ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            Data.Floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Data.Strings[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Data.Ints.Remove(key);
            Data.Floats.Remove(key);
            Data.Strings.Remove(key);
        }

        public static void DeleteAll()
        {
            store = new Store();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, Options));
        }
    }
}
