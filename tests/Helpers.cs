// Scene-building helpers shared by the tests.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Tests
{
    static class S
    {
        /// <summary>
        /// Puts the host back to its reset state, reseeds Unity's random generator so random draws
        /// repeat between runs, and clears the static game-over flag and the LeanTouch finger list,
        /// which would otherwise carry over from the previous test.
        /// </summary>
        public static void Reset(int seed = 1) { Host.Reset(); Random.InitState(seed); GameManger.gameOverAlready = false; Lean.LeanTouch.Fingers.Clear(); }
        // at a world position; parent is a Transform or a GameObject
        public static GameObject Go(string name, Vector3 pos = default, Object parent = null, int layer = 0)
        {
            // The layer is set in the initializer, so it is already in place before the object is
            // parented.
            var g = new GameObject(name) { layer = layer };
            // The parent may be given as a Transform or a GameObject: `as Transform` gives null
            // for a GameObject, and the cast then takes its transform. Any other Object type
            // throws InvalidCastException.
            if (parent != null) g.transform.SetParent(parent as Transform ?? ((GameObject)parent).transform, false);
            // The position is set after parenting, so pos is always a world position whatever the
            // parent is.
            g.transform.position = pos;
            return g;
        }
        // at a local position
        public static GameObject Go(string name, float x, float y = 0, float z = 0, Transform parent = null)
        {
            // This builds at the default position under the parent, then overwrites the local
            // position. For example, with an unrotated, unscaled parent at (5,0,0), x = 1 puts the
            // box at world x = 6.
            var g = Go(name, default, parent);
            g.transform.localPosition = new Vector3(x, y, z);
            return g;
        }
        public static GameObject Box(string name, Vector3 pos, Vector3? size = null, bool trigger = false, Object parent = null, int layer = 0)
        {
            var g = Go(name, pos, parent, layer);
            var c = g.AddComponent<BoxCollider>();
            c.isTrigger = trigger;
            // With no size given, the BoxCollider keeps its default unit size.
            if (size != null) c.size = size.Value;
            return g;
        }
        // a unit box with a renderer, at a local position
        public static GameObject Box(string name, float x, float y, float z, Transform parent = null)
        {
            var g = Go(name, x, y, z, parent);
            // Both components keep their defaults, so the collider is a unit cube.
            g.AddComponent<MeshRenderer>(); g.AddComponent<BoxCollider>();
            return g;
        }
        public static Rigidbody Body(GameObject g, bool kinematic = true)
        {
            var r = g.AddComponent<Rigidbody>();
            // Bodies are kinematic by default, so physics does not move them unless a test passes
            // false.
            r.isKinematic = kinematic;
            return r;
        }
        /// <summary>
        /// The MainCamera tag is what lets Camera.main find this camera, and both Screen overloads
        /// depend on Camera.main.
        /// </summary>
        public static Camera Cam(Vector3 pos) { var g = Go("Main Camera", pos); g.tag = "MainCamera"; return g.AddComponent<Camera>(); }
        public static Camera Cam(float x = 0, float y = 0, float z = 0) => Cam(new Vector3(x, y, z));
        public static Text Text(string name) => Go(name).AddComponent<Text>();
        public static T Ui<T>(string name = "ui") where T : Component => new GameObject(name).AddComponent<T>();
        /// <summary>
        /// A 1x1 texture, with the pivot at the bottom-left corner (Vector2.zero).
        /// </summary>
        public static Sprite Sprite() => UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        public static GameObject Prefab(string name) => Host.Prefab(new GameObject(name));
        public static ResetActive Resetter(params GameObject[] objs)
        {
            var r = Go("ResetActive").AddComponent<ResetActive>();
            // The objects are copied into a new list, so changing the array afterwards does not
            // affect the resetter.
            r.ActiveObj = new System.Collections.Generic.List<GameObject>(objs);
            return r;
        }
        /// <summary>
        /// Needs a camera tagged MainCamera, such as one made by Cam. Otherwise Camera.main is null
        /// and this throws.
        /// </summary>
        public static Vector3 Screen(Vector3 world) => Camera.main.WorldToScreenPoint(world);
        /// <summary>
        /// The implicit Vector3 to Vector2 conversion drops z, the depth in front of the camera.
        /// </summary>
        public static Vector2 Screen(GameObject go) => Screen(go.transform.position);
        // press on the frame after, release on the next
        public static void Click(Vector3 world, float dt = 1f / 30f) { Host.Click(Screen(world)); Host.Frame(dt); Host.Frame(dt); }
        public static Touch T(int id, float x, float y) { return new Touch { fingerId = id, position = new Vector2(x, y) }; }
        public static void Data()
        {
            // The directory name carries the process id, so test processes running side by side
            // get separate data folders. Any leftover folder is deleted recursively, so each call
            // starts empty.
            string d = Path.Combine(Path.GetTempPath(), "games2-" + Environment.ProcessId);
            if (Directory.Exists(d)) Directory.Delete(d, true);
            Host.SetPersistentDataPath(d);
        }
        /// <summary>
        /// Passes only when the Euclidean distance is strictly below tol.
        /// </summary>
        public static void Near(Vector3 e, Vector3 a, float tol = 1e-3f) { Assert.True(Vector3.Distance(e, a) < tol, "expected " + e + " got " + a); }
        /// <summary>
        /// Wraps the difference into [-180, 180) before comparing it. C# % keeps the sign of the
        /// dividend, which is why 540 is added. For example, e = 350 and a = 10 give -340 % 360 =
        /// -340, +540 = 200, 200 % 360 = 200, -180 = 20, which is the 20-degree gap across zero.
        /// </summary>
        public static void Angle(float e, float a, float tol = 0.1f) { Assert.True(Mathf.Abs(((a - e) % 360 + 540) % 360 - 180) < tol, "expected " + e + " got " + a); }
    }

    /// <summary>
    /// Counts OnEnable calls and calls to Hit. Hit is private, so it can only be reached by name
    /// through Unity messaging or reflection.
    /// </summary>
    class Probe : MonoBehaviour
    {
        public int hits, enables;
        void Hit() { hits++; }
        void OnEnable() { enables++; }
    }
}
