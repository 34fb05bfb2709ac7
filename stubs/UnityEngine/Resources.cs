// Stand-in for the Unity engine (UnityEngine): Resources.Load: a ScriptableObject from
// Resources/<path>.json next to the program, a prefab the host registered under that path, or a blank
// placeholder (Sprite, AudioClip...) named after the path. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        // Each path gives the same object on every load, as Unity does.
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        private static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = EngineHost.Prefab(path);
                if (prefab == null || type == typeof(GameObject))
                {
                    return prefab;
                }
                return prefab.GetComponent(type);
            }

            string key = type.FullName + ":" + path;
            if (s_Cache.TryGetValue(key, out Object cached))
            {
                return cached;
            }
            Object loaded;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = Path.Combine(Folder, path + ".json");
                if (!File.Exists(file))
                {
                    return null;
                }
                var asset = (ScriptableObject)Serialization.CreateInstance(type);
                asset.name = path;
                asset.m_ResourcePath = path;
                s_Cache[key] = asset;
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
                Runtime.Send(asset, "Awake");
                Runtime.Send(asset, "OnEnable");
                return asset;
            }
            loaded = (Object)Activator.CreateInstance(type, true);
            loaded.name = path;
            loaded.m_ResourcePath = path;
            s_Cache[key] = loaded;
            return loaded;
        }

        internal static void ClearCache()
        {
            s_Cache.Clear();
        }
    }
}
