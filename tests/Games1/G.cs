// Scene-building helpers shared by the game tests of part 1.
using UnityEngine;
using UnityEngine.UI;

namespace Tests.Games1
{
    static class G
    {
        public static void Reset(int seed = 1) { Host.Reset(); Random.InitState(seed); GameManger.gameOverAlready = false; }
        public static GameObject Go(string name, Vector3 pos = default, Transform parent = null)
        {
            var g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.position = pos;
            return g;
        }
        public static GameObject Box(string name, Vector3 pos, Vector3? size = null, bool trigger = false, Transform parent = null)
        {
            var g = Go(name, pos, parent);
            var c = g.AddComponent<BoxCollider>();
            c.isTrigger = trigger;
            if (size != null) c.size = size.Value;
            return g;
        }
        public static Rigidbody Body(GameObject g, bool kinematic = true)
        {
            var r = g.AddComponent<Rigidbody>();
            r.isKinematic = kinematic;
            return r;
        }
        public static Camera Cam(Vector3 pos) { var g = Go("Main Camera", pos); g.tag = "MainCamera"; return g.AddComponent<Camera>(); }
        public static Text Text(string name) => Go(name).AddComponent<Text>();
        public static GameObject Prefab(string name) => Host.Prefab(new GameObject(name));
        public static Vector3 Scr(Vector3 world) => Camera.main.WorldToScreenPoint(world);
        public static void Click(Vector3 world, float dt = 0.05f) { Host.Click(Scr(world)); Host.Frame(dt); Host.Frame(dt); }
        public static ResetActive Resetter(params GameObject[] objs)
        {
            var r = Go("ResetActive").AddComponent<ResetActive>();
            r.ActiveObj = new System.Collections.Generic.List<GameObject>(objs);
            return r;
        }
    }
}
