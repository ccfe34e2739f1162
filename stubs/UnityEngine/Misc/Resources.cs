// Stand-in for Unity's Resources: assets from <program dir>/Resources (TextAsset from .bytes/.txt/.json; ScriptableObjects from .json via JsonUtility).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        static Resources() { Engine.OnReset += loaded.Clear; }

        static string Find(string path, params string[] exts)
        {
            foreach (var ext in exts)
            {
                var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((path, type), out var cached) && cached != null) return cached;
            Object asset = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                var f = Find(path, ".json");
                if (f != null) asset = (Object)JsonUtility.FromJson(File.ReadAllText(f), type);
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var f = Find(path, ".bytes", ".txt", ".json");
                if (f != null) asset = new TextAsset(File.ReadAllBytes(f));
            }
            // Any other requested type, such as Sprite or Texture2D, gives null here, where Unity
            // would load that asset.
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            loaded[(path, type)] = asset;
            return asset;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var kv in new List<KeyValuePair<(string, Type), Object>>(loaded))
                if (ReferenceEquals(kv.Value, assetToUnload)) loaded.Remove(kv.Key);
        }
    }
}
