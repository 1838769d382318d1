// Stand-in of the Unity engine: the player loop (registry of live objects, lifecycle calls by reflection, coroutines, invokes, destroys, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<(Object o, float t)> delayed = new List<(Object, float)>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Component> deferred = new List<Component>();
        static bool loading, inFrame;

        sealed class InvokeEntry { internal MonoBehaviour mb; internal string name; internal float time, rate; internal bool dead; }

        // ---- scenes
        internal static readonly List<(string name, Action builder)> registered = new List<(string, Action)>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData active, building, ddol;
        internal sealed class SceneOp { internal AsyncOperation op; internal string name; internal LoadSceneMode mode; internal SceneData unload; internal bool seen; }
        internal static readonly List<SceneOp> sceneOps = new List<SceneOp>();
        internal static SceneData NewObjectScene => building ?? active;

        static Engine() { ResetScenes(); }
        static void ResetScenes()
        {
            scenes.Clear(); building = null;
            ddol = new SceneData("DontDestroyOnLoad") { isLoaded = true };
            active = new SceneData("") { isLoaded = true };
            scenes.Add(active);
        }

        internal static void SetScene(GameObject go, SceneData s)
        {
            go.m_Scene = s;
            foreach (Transform c in go.m_Transform.m_Children) SetScene(c.gameObject, s);
        }

        // the loads and unloads asked for before this frame; those a loaded scene's Awake asks for wait for the next one
        static void RunSceneOps()
        {
            for (int n = sceneOps.Count; n > 0; n--)
            {
                SceneOp s = sceneOps[0];
                if (s.unload != null)
                {
                    DestroyRoots(d => d == s.unload);
                    scenes.Remove(s.unload); s.unload.isLoaded = false;
                    if (active == s.unload) { if (scenes.Count == 0) scenes.Add(new SceneData("") { isLoaded = true }); active = scenes[0]; }
                }
                else
                {
                    // an async load shows progress for a frame
                    if (s.op != null && !s.seen) { s.seen = true; s.op.m_Progress = 0.9f; return; }
                    LoadNow(s.name, s.mode);
                }
                sceneOps.RemoveAt(0);
                if (s.op != null) { s.op.m_Progress = 1f; s.op.m_IsDone = true; }
            }
        }

        static void LoadNow(string name, LoadSceneMode mode)
        {
            // A name that was never registered gives a null builder, so an empty scene still loads
            // and, in Single mode, replaces the loaded ones, unlike Unity, which logs an error and
            // loads nothing.
            Action builder = registered.Find(r => r.name == name).builder;
            if (mode == LoadSceneMode.Single)
            {
                DestroyRoots(d => d != ddol && d != null);
                foreach (SceneData d in scenes) d.isLoaded = false;
                scenes.Clear();
            }
            var s = new SceneData(name);
            scenes.Add(s);
            if (mode == LoadSceneMode.Single) active = s;
            // scene objects get Awake/OnEnable once the whole scene is built, as when Unity loads a scene
            SceneData prevBuilding = building;
            bool prevLoading = loading;
            building = s; loading = true;
            try { builder?.Invoke(); }
            catch (Exception e) { LogException(e); }
            finally { building = prevBuilding; loading = prevLoading; }
            s.isLoaded = true;
            if (loading) return;
            Component[] d2 = deferred.ToArray();
            deferred.Clear();
            foreach (Component c in d2) if (!c.m_Dead && c.m_GameObject.activeInHierarchy) Activate(c);
        }

        // ---- lifecycle
        const int AWAKE = 0, ONENABLE = 1, ONDISABLE = 2, START = 3, FIXEDUPDATE = 4, UPDATE = 5, LATEUPDATE = 6, ONGUI = 7, ONDESTROY = 8, ONRENDERIMAGE = 9;
        static readonly string[] s_Names = { "Awake", "OnEnable", "OnDisable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnGUI", "OnDestroy", "OnRenderImage" };
        static readonly Dictionary<Type, MethodInfo[]> s_Methods = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Named = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo[] Named(Type type, string name)
        {
            if (s_Named.TryGetValue((type, name), out var ms)) return ms;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(All))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 2 && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
            return s_Named[(type, name)] = list.ToArray();
        }

        static MethodInfo[] Methods(Type type)
        {
            if (s_Methods.TryGetValue(type, out var ms)) return ms;
            ms = new MethodInfo[s_Names.Length];
            for (int i = 0; i < ms.Length; i++)
                ms[i] = Array.Find(Named(type, s_Names[i]), m => m.GetParameters().Length == (i == ONRENDERIMAGE ? 2 : 0));
            return s_Methods[type] = ms;
        }

        // a method taking the argument (or nothing) for SendMessage and InvokeRepeating
        static MethodInfo FindMethod(Type type, string name, object arg)
        {
            MethodInfo zero = null, one = null;
            foreach (MethodInfo m in Named(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) zero = zero ?? m;
                else if (ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))) one = one ?? m;
            }
            return arg != null ? one ?? zero : zero ?? one;
        }

        internal static bool SendTo(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, arg);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            Call(c, m, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
            return true;
        }

        static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { LogException(e); return null; }
        }
        static object Call(MonoBehaviour mb, int i, object[] args = null)
        {
            MethodInfo m = Methods(mb.GetType())[i];
            return m == null ? null : Call(mb, m, args);
        }
        static void LogException(Exception e) { Console.Error.WriteLine(e); }

        internal static void Activate(Component c)
        {
            if (loading) { deferred.Add(c); return; }
            if (!(c is MonoBehaviour mb) || mb.m_Dead) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, AWAKE); }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Dead && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                Call(mb, ONENABLE);
                if (!mb.m_Started) pendingStart.Add(mb);
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Call(mb, ONDISABLE);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_Dead) return;
            if (!mb.m_Enabled) Disable(mb);
            else if (mb.m_Awoken && mb.m_GameObject.activeInHierarchy) Activate(mb);
        }

        // the object's components and its children's (only the active children's when activeOnly)
        static List<Component> Tree(GameObject go, bool activeOnly, List<Component> comps = null)
        {
            comps = comps ?? new List<Component>();
            comps.AddRange(go.m_Components);
            foreach (Transform c in go.m_Transform.m_Children) if (!activeOnly || c.gameObject.m_Active) Tree(c.gameObject, activeOnly, comps);
            return comps;
        }

        internal static void ActivateTree(GameObject go)
        {
            foreach (Component c in Tree(go, true)) if (!c.m_Dead && c.m_GameObject.activeInHierarchy) Activate(c);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in Tree(go, true))
                if (c is MonoBehaviour mb && !mb.m_Dead && !mb.m_GameObject.activeInHierarchy) { StopCoroutines(mb); Disable(mb); }
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] a = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in a)
                {
                    if (mb.m_Started || mb.m_Dead || !mb.m_OnEnableCalled) continue;
                    mb.m_Started = true;
                    if (Call(mb, START) is IEnumerator e) StartCoroutine(mb, e);
                }
            }
        }

        // the per-frame calls go through delegates bound once per behaviour
        static readonly Action s_None = () => { };
        static void Each(int i)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.m_Started || !mb.m_Enabled || mb.m_Dead) continue;
                Action[] f = mb.m_Calls ?? (mb.m_Calls = new Action[s_Names.Length]);
                if (f[i] == null)
                {
                    MethodInfo m = Methods(mb.GetType())[i];
                    f[i] = m == null ? s_None : m.ReturnType == typeof(void) ? (Action)m.CreateDelegate(typeof(Action), mb) : () => Call(mb, m, null);
                }
                if (f[i] == s_None || !mb.m_GameObject.activeInHierarchy) continue;
                try { f[i](); }
                catch (Exception e) { LogException(e); }
            }
        }

        // ---- destroy
        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            if (t > 0) delayed.Add((obj, Time.time + t)); else destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Dead) return;
            if (o is GameObject go)
            {
                List<Component> comps = Tree(go, false);
                foreach (Component c in comps) if (c is MonoBehaviour mb && !mb.m_Dead) { StopCoroutines(mb); Disable(mb); }
                foreach (Component c in comps) if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Dead) Call(mb, ONDESTROY);
                go.m_Transform.SetParentNoNotify(null);
                foreach (Component c in comps) { Kill(c); c.m_GameObject.m_Dead = true; }
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) { StopCoroutines(mb); Disable(mb); if (mb.m_Awoken) Call(mb, ONDESTROY); }
                c.m_GameObject.m_Components.Remove(c);
                Kill(c);
            }
            else o.m_Dead = true;
        }

        // destroys the live root objects whose scene passes the test
        static void DestroyRoots(Predicate<SceneData> inScene)
        {
            foreach (GameObject go in objects.ToArray()) if (!go.m_Dead && go.m_Transform.m_Parent == null && inScene(go.m_Scene)) DestroyNow(go);
        }

        static void Kill(Component c)
        {
            c.m_Dead = true;
            if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelInvoke(mb, null); }
        }

        static void RunDestroys()
        {
            for (int i = 0; i < delayed.Count; i++)
                if (Time.time >= delayed[i].t) { destroyQueue.Add(delayed[i].o); delayed.RemoveAt(i--); }
            while (destroyQueue.Count > 0)
            {
                Object[] a = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in a) DestroyNow(o);
            }
        }

        // ---- coroutines
        const int NEXTFRAME = 0, SECONDS = 1, ENDOFFRAME = 2, CUSTOM = 3, ASYNC = 4;

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!mb.m_GameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!"); return null; }
            var c = new Coroutine { m_Owner = mb, m_Routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (c.m_Done) return;
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (c.m_Done) return;
            if (!more) { c.m_Done = true; return; }
            object y = c.m_Routine.Current;
            c.m_Frame = Time.frameCount; c.m_Wait = y; c.m_Kind = NEXTFRAME;
            // Only these yield values wait in their own way; anything else, including a yielded
            // Coroutine or IEnumerator, resumes on the next frame's Update pass instead of waiting
            // for the nested routine to finish as Unity does, and WaitForFixedUpdate is not
            // handled.
            switch (y)
            {
                case WaitForSeconds w: c.m_Kind = SECONDS; c.m_Until = Time.time + w.m_Seconds; break;
                case WaitForEndOfFrame _: c.m_Kind = ENDOFFRAME; break;
                case AsyncOperation _: c.m_Kind = ASYNC; break;
                case CustomYieldInstruction _: c.m_Kind = CUSTOM; break;
            }
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.m_Owner, mb)) c.m_Done = true;
        }

        static void RunCoroutines(int phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.m_Done) continue;
                bool later = c.m_Frame < Time.frameCount, go;
                switch (c.m_Kind)
                {
                    case NEXTFRAME: go = phase == UPDATE && later; break;
                    case SECONDS: go = phase == UPDATE && later && Time.time >= c.m_Until; break;
                    case ASYNC: go = phase == UPDATE && later && ((AsyncOperation)c.m_Wait).isDone; break;
                    case CUSTOM:
                        try { go = phase == UPDATE && later && !((CustomYieldInstruction)c.m_Wait).keepWaiting; }
                        catch (Exception e) { LogException(e); c.m_Done = true; go = false; }
                        break;
                    case ENDOFFRAME: go = phase == ENDOFFRAME; break;
                    default: go = false; break;
                }
                if (go) Step(c);
            }
        }

        // ---- invokes
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            if (FindMethod(mb.GetType(), name, null) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new InvokeEntry { mb = mb, name = name, time = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (InvokeEntry i in invokes) if (ReferenceEquals(i.mb, mb) && (name == null || i.name == name)) i.dead = true;
            invokes.RemoveAll(i => i.dead);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
                while (!i.dead && Time.time >= i.time)
                {
                    if (i.mb.m_Dead) { i.dead = true; break; }
                    i.time += i.rate;
                    SendTo(i.mb, i.name, null);
                }
            invokes.RemoveAll(i => i.dead);
        }

        // ---- the frame
        internal static void Frame(float dt)
        {
            if (inFrame) throw new InvalidOperationException("Host.Frame was called from inside a frame.");
            inFrame = true;
            try
            {
                Time.Advance(dt);
                Input.Latch(dt);
                RunSceneOps();
                RunStarts();
                if (Time.deltaTime > 0)
                {
                    // FixedUpdate and the physics step run once per frame with the frame's own
                    // delta, and not at all when it is zero, unlike Unity, which runs them zero or
                    // more times per frame on a fixed timestep.
                    Each(FIXEDUPDATE);
                    Physics.Step(Time.deltaTime);
                }
                if (Input.GetMouseButtonDown(0))
                {
                    Camera cam = Camera.main;
                    if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) && hit.collider != null)
                        hit.collider.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                }
                RunStarts();
                Each(UPDATE);
                RunCoroutines(UPDATE);
                RunInvokes();
                Each(LATEUPDATE);
                IMGUI.BeginFrame();
                Each(ONGUI);
                IMGUI.EndFrame();
                RenderImages();
                RunCoroutines(ENDOFFRAME);
                // Queued destroys run only after OnGUI, OnRenderImage and end-of-frame coroutines,
                // unlike Unity, which finishes them after the Update loop and before rendering.
                RunDestroys();
                objects.RemoveAll(o => o.m_Dead);
                behaviours.RemoveAll(o => o.m_Dead);
                coroutines.RemoveAll(c => c.m_Done);
            }
            finally { inFrame = false; }
        }

        static void RenderImages()
        {
            foreach (Camera cam in Camera.allCameras)
            {
                var fx = new List<MonoBehaviour>();
                foreach (Component c in cam.gameObject.m_Components)
                    if (c is MonoBehaviour mb && mb.m_Started && mb.m_Enabled && !mb.m_Dead && Methods(mb.GetType())[ONRENDERIMAGE] != null) fx.Add(mb);
                // The first source is a new blank texture each frame, unlike Unity, where it holds
                // the camera's rendered image; nothing is drawn into any texture here.
                RenderTexture src = fx.Count > 0 ? new RenderTexture(Screen.width, Screen.height, 24) : null;
                for (int i = 0; i < fx.Count; i++)
                {
                    RenderTexture dst = i == fx.Count - 1 ? cam.targetTexture : new RenderTexture(Screen.width, Screen.height, 24);
                    Call(fx[i], ONRENDERIMAGE, new object[] { src, dst });
                    src = dst;
                }
            }
        }

        internal static void ResetState()
        {
            loading = false;
            deferred.Clear(); sceneOps.Clear(); AssetBundle.builders.Clear();
            // scripts are told as at quit, so they let go of static events
            DestroyRoots(d => true);
            foreach (GameObject go in objects) { go.m_Dead = true; foreach (Component c in go.m_Components) c.m_Dead = true; }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            pendingStart.Clear(); delayed.Clear(); destroyQueue.Clear(); registered.Clear();
            ResetScenes();
        }
    }
}
