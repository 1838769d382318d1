using UnityEngine;
using Xunit;

namespace Tests.SceneScripts
{
    static class S
    {
        public static void Reset() { Host.Reset(); Lean.LeanTouch.Fingers.Clear(); }
        public static GameObject Go(string name, float x = 0, float y = 0, float z = 0, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }
        public static GameObject Box(string name, float x, float y, float z, Transform parent = null)
        {
            var go = Go(name, x, y, z, parent);
            go.AddComponent<MeshRenderer>(); go.AddComponent<BoxCollider>();
            return go;
        }
        public static Camera Cam(float x = 0, float y = 0, float z = 0)
        {
            var go = Go("Camera", x, y, z); go.tag = "MainCamera";
            return go.AddComponent<Camera>();
        }
        public static Vector2 Screen(GameObject go) { return Camera.main.WorldToScreenPoint(go.transform.position); }
        public static Touch T(int id, float x, float y) { return new Touch { fingerId = id, position = new Vector2(x, y) }; }
        public static void Near(Vector3 e, Vector3 a, float tol = 0.01f) { Assert.True(Vector3.Distance(e, a) < tol, "expected " + e + " got " + a); }
        public static void Angle(float e, float a, float tol = 0.1f) { Assert.True(Mathf.Abs(((a - e) % 360 + 540) % 360 - 180) < tol, "expected " + e + " got " + a); }
    }

    class Probe : MonoBehaviour
    {
        public int hits, enables;
        void Hit() { hits++; }
        void OnEnable() { enables++; }
    }
}
