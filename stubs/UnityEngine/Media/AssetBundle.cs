// Stand-in of the Unity engine: AssetBundle in a stand-in format (JSON {"assets":["name",...],"scenes":["name",...]}; the scripts read only assets) and Resources (blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> made = new Dictionary<string, Object>();
        string[] assets;
        AssetBundle() { }

        internal static AssetBundle Parse(byte[] data, string path)
        {
            string file = Path.GetFileName(path ?? "");
            try
            {
                JsonData j = JsonMapper.ToObject(Encoding.UTF8.GetString(data));
                return new AssetBundle { assets = Names(j, "assets"), name = file };
            }
            catch (Exception) { Debug.LogError("The AssetBundle '" + file + "' could not be loaded"); return null; }
        }

        static string[] Names(JsonData j, string key)
        {
            if (!j.IsObject || !j.Keys.Contains(key)) return new string[0];
            string[] r = new string[j[key].Count];
            for (int i = 0; i < r.Length; i++) r[i] = j[key][i].ToString();
            return r;
        }

        internal static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        internal static string Key(string name) { return Path.GetFileNameWithoutExtension(name ?? "").ToLowerInvariant(); }

        // An asset listed in the bundle (matched by file name without extension, any case) is the prefab its registered builder makes, else a blank GameObject.
        public Object LoadAsset(string name)
        {
            string key = Key(name);
            if (!Array.Exists(assets, a => Key(a) == key)) return null;
            if (!made.TryGetValue(key, out Object o) || o == null)
                made[key] = o = builders.TryGetValue(key, out Func<GameObject> build) ? Host.Prefab(build()) : new GameObject(Path.GetFileNameWithoutExtension(name));
            return o;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // A placeholder named after the path's last part; the same one while it lives.
        public static T Load<T>(string path) where T : Object
        {
            string key = path + "|" + typeof(T);
            // Any path gives a placeholder for the supported types, where Unity returns null when
            // no asset exists at that path; other types give null.
            if (!cache.TryGetValue(key, out Object o) || o == null) cache[key] = o = Blank(Path.GetFileName(path), typeof(T));
            return o as T;
        }

        static Object Blank(string name, Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject))) return new GameObject(name);
            if (type.IsAssignableFrom(typeof(Texture2D))) return new Texture2D(2, 2) { name = name };
            if (type == typeof(Sprite)) { Sprite s = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
            if (type == typeof(AudioClip)) return new AudioClip(name);
            if (type == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
            return null;
        }

        /// <summary>
        /// Nothing is unloaded and the cache keeps its placeholders, while Unity frees assets that
        /// are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
