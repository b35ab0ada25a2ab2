// Stand-in for Unity's UnityEngine.Resources: an asset at <path> is the JSON file
// <dataPath>/Resources/<path>.json, read into a new object of its type (AssetJson); a missing
// file loads as null. Loaded assets are cached per path, as Unity returns the same object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        static Resources()
        {
            Engine.OnReset += Cache.Clear;
        }

        private static string Root => Path.Combine(Application.dataPath, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // Every asset of the folder, in file-name order.
        public static T[] LoadAll<T>(string folder) where T : Object
        {
            string dir = Path.Combine(Root, folder);
            if (!Directory.Exists(dir))
            {
                return new T[0];
            }
            return Directory.GetFiles(dir, "*.json")
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(folder + "/" + Path.GetFileNameWithoutExtension(f), typeof(T)) as T)
                .Where(a => a != null)
                .ToArray();
        }

        private static Object Load(string path, Type type)
        {
            if (!Cache.TryGetValue(path, out Object asset))
            {
                string file = Path.Combine(Root, path + ".json");
                if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    return null;
                }
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    asset = (Object)AssetJson.Create(doc.RootElement, type);
                }
                asset.name = Path.GetFileName(path);
                Cache[path] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }
}
