using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.Games2
{
    // Scene-building helpers shared by the Games2 tests.
    static class S
    {
        public static Camera Cam(Vector3 pos)
        {
            var c = Go("Main Camera", pos).AddComponent<Camera>();
            c.tag = "MainCamera";
            return c;
        }
        public static GameObject Go(string name, Vector3 pos = default, int layer = 0, GameObject parent = null)
        {
            var g = new GameObject(name) { layer = layer };
            if (parent != null) g.transform.SetParent(parent.transform, false);
            g.transform.position = pos;
            return g;
        }
        public static GameObject Box(string name, Vector3 pos, Vector3 scale, int layer = 0, GameObject parent = null)
        {
            var g = Go(name, pos, layer, parent);
            g.transform.localScale = scale;
            g.AddComponent<BoxCollider>();
            return g;
        }
        public static GameObject Prefab(string name) => Host.Prefab(new GameObject(name));
        public static T Ui<T>(string name = "ui") where T : Component => new GameObject(name).AddComponent<T>();
        public static Sprite Sprite() => UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        public static Vector3 Screen(Vector3 world) => Camera.main.WorldToScreenPoint(world);
        // press on the frame after, release on the next
        public static void Click(Vector3 world) { Host.Click(Screen(world)); Host.Frame(); Host.Frame(); }
        public static void Data()
        {
            string d = Path.Combine(Path.GetTempPath(), "games2-" + Environment.ProcessId);
            if (Directory.Exists(d)) Directory.Delete(d, true);
            Host.SetPersistentDataPath(d);
        }
        public static void Near(Vector3 a, Vector3 b, float eps = 1e-3f) => Assert.True((a - b).magnitude < eps, a + " != " + b);
    }
}
