// Stand-in of the Unity engine: the host API, the only non-Unity surface (used by example/, tests and runs).
//   Reset()                      all objects gone (scripts get OnDisable/OnDestroy), one empty scene, time 0, input cleared,
//                                registered scenes cleared, engine statics reset
//   Frame(dt) / Run(seconds, dt) one frame: time, input edges, scene loads, Start, FixedUpdate + physics, OnMouseDown,
//                                Update, coroutines + invokes, LateUpdate, OnGUI, OnRenderImage, end-of-frame coroutines, destroys
//   input setters                take effect at the next Frame and stay until changed (Click releases by itself a frame later);
//                                SetTouches gives the fingers held now: phases and deltas follow by fingerId
//   SetScreen(w, h)              screen size, landscape when wider than high (default 1080x1920 portrait)
//   Prefab(go)                   makes go (a root) a prefab asset: in no scene, never live (no Awake, Update, Find), so
//                                mark it before adding components or inside a scene builder; its Instantiate copies are
//                                ordinary live objects, active when go's activeSelf is
//   RegisterScene(name, builder) makes a scene loadable by SceneManager; the builder
//                                creates its objects in code, which get Awake/OnEnable once it returns
//   RegisterAsset(name, builder) a bundle's asset of that name (e.g. "SampleCube.prefab") is the prefab the builder makes
using System;

namespace UnityEngine
{
    public static partial class Host
    {
        public static void Reset()
        {
            Engine.ResetState();
            Time.ResetState(); Input.ResetState(); Screen.ResetState();
            Physics.ResetState(); IMGUI.ResetState(); Application.ResetState();
        }
        public static void Frame(float dt = 1f / 30f) { Engine.Frame(dt); }
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / dt - 1e-3));
            for (int i = 0; i < n; i++) Engine.Frame(dt);
        }

        public static void SetMousePosition(Vector3 p) { Input.s_ReqMouse = p; }
        public static void SetMouseButton(int button, bool down) { Input.s_ReqButtons[button] = down; }
        public static void Click(Vector2 screenPos) { Input.s_ReqMouse = screenPos; Input.s_ReqButtons[0] = true; Input.s_ReleaseNext = true; }
        public static void SetTouches(params Touch[] touches) { Input.s_ReqTouches = (Touch[])touches.Clone(); }
        public static void SetKey(KeyCode key, bool down) { if (down) Input.s_ReqKeys.Add(key); else Input.s_ReqKeys.Remove(key); }
        public static void SetAxis(string axis, float value) { Input.s_Axes[axis] = value; }
        public static void SetAcceleration(Vector3 a) { Input.acceleration = a; }
        public static void SetGyroAttitude(Quaternion q) { Input.gyro.m_Attitude = q; }
        public static void SetScreen(int width, int height) { Screen.Set(width, height); }

        public static GameObject Prefab(GameObject go)
        {
            bool was = go.activeInHierarchy;
            go.transform.SetParentNoNotify(null);
            go.m_Asset = true;
            Engine.SetScene(go, null);
            if (was) Engine.DeactivateTree(go);
            return go;
        }

        public static void RegisterScene(string name, Action builder)
        {
            int i = Engine.registered.FindIndex(r => r.name == name);
            if (i >= 0) Engine.registered[i] = (name, builder); else Engine.registered.Add((name, builder));
        }

        public static void RegisterAsset(string name, Func<GameObject> builder) { AssetBundle.builders[AssetBundle.Key(name)] = builder; }
    }
}
