// Stand-in for Unity's UnityEngine.AssetBundle: opened over a placeholder file; every asset asked
// for is a blank one named after the asset's file (e.g. ".../ak.png" gives "ak"), the same object
// each time it is asked for.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        internal AssetBundle(string file)
        {
            name = Path.GetFileName(file);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!assets.TryGetValue(name, out Object asset))
            {
                asset = (Object)Activator.CreateInstance(typeof(T), nonPublic: true);
                asset.name = Path.GetFileNameWithoutExtension(name);
                assets[name] = asset;
            }
            return asset as T;
        }
    }
}
