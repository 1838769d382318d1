// Stand-in of the Unity engine: Object (identity, destroyed-equals-null, Destroy, Instantiate with a deep copy of the hierarchy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Object, where equality and the bool conversion treat a destroyed object as
    /// null. Instantiate deep-copies a GameObject hierarchy by reflection. It first builds every
    /// GameObject and component through CloneTree, then copies each component's fields, redirecting
    /// references into the copied tree to their copies. Only after that does it place the root,
    /// move it into a scene and activate it.
    /// </summary>
    public enum HideFlags { HideAndDontSave = 61 }

    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

    public class Object
    {
        static int s_NextId;
        int m_Id = ++s_NextId;
        string m_Name = "";
        internal bool m_Dead;
        // the engine's runtime knows the legacy code pages (gb2312 ...)
        static Object() { System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance); }

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public HideFlags hideFlags { get; set; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_Dead; }
        public static bool operator ==(Object x, Object y)
        {
            bool xn = ReferenceEquals(x, null), yn = ReferenceEquals(y, null);
            if (xn && yn) return true;
            if (yn) return x.m_Dead;
            if (xn) return y.m_Dead;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }
        public override int GetHashCode() { return m_Id; }
        public override string ToString() { return m_Dead ? "null" : name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
        public static void DestroyObject(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go) return;
            if (go.transform.parent != null) { Debug.LogError("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            Engine.SetScene(go, Engine.ddol);
        }

        public static T FindObjectOfType<T>() where T : Object { T[] a = FindObjectsOfType<T>(); return a.Length > 0 ? a[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                foreach (Component c in go.m_Components) if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, true, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation); }

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var o = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                map[original] = o;
                CopyFields(original, o, map, false);
                o.m_Id = ++s_NextId; o.m_Name = original.m_Name + "(Clone)"; o.hideFlags = original.hideFlags;
                return o;
            }
            var pairs = new List<(Component s, Component d)>();
            GameObject root = CloneTree(src, map, pairs);
            foreach (var (s, d) in pairs) CopyFields(s, d, map, true);
            root.name = src.name + "(Clone)";
            Transform rt = root.transform, st = src.transform;
            if (parent != null) rt.SetParentNoNotify(parent);
            if (pos != null) { rt.position = pos.Value; rt.rotation = rot.Value; }
            else if (worldStays) { rt.position = st.position; rt.rotation = st.rotation; }
            Engine.SetScene(root, parent != null ? parent.gameObject.m_Scene : Engine.NewObjectScene);
            if (root.activeInHierarchy) Engine.ActivateTree(root);
            return map[original] as Object;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform.GetType(), false);
            map[src] = go;
            go.tag = src.tag; go.layer = src.layer; go.m_Active = src.m_Active;
            Transform s = src.transform, t = go.transform;
            map[s] = t;
            t.m_LocalPosition = s.m_LocalPosition; t.m_LocalRotation = s.m_LocalRotation; t.m_LocalScale = s.m_LocalScale;
            pairs.Add((s, t));
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                var d = go.Attach(c.GetType());
                if (c is Behaviour b) ((Behaviour)d).m_Enabled = b.m_Enabled;
                map[c] = d; pairs.Add((c, d));
            }
            foreach (Transform child in s.m_Children)
                CloneTree(child.gameObject, map, pairs).transform.SetParentNoNotify(t);
            return go;
        }

        static readonly Dictionary<(Type, bool), FieldInfo[]> s_Fields = new Dictionary<(Type, bool), FieldInfo[]>();
        static FieldInfo[] Fields(Type type, bool skipNonSerialized)
        {
            if (s_Fields.TryGetValue((type, skipNonSerialized), out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                // the engine's own bookkeeping is set up by the clone itself
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject)) continue;
                bool script = t.Assembly != typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((!skipNonSerialized || !f.IsDefined(typeof(NonSerializedAttribute), false))
                        // a script's field is copied only where Unity serializes it; the rest keep their initial values
                        && (!script || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serialized(f.FieldType)))) list.Add(f);
            }
            return s_Fields[(type, skipNonSerialized)] = list.ToArray();
        }

        static bool Serialized(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !(t.Namespace ?? "").StartsWith("System");
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool skipNonSerialized)
        {
            foreach (FieldInfo f in Fields(src.GetType(), skipNonSerialized)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        // references into the copied hierarchy go to their copies; collections and [Serializable] classes are copied
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Type) return v;
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (map.TryGetValue(v, out object copy)) return copy;
            if (v is Object) return v;
            if (v is Delegate) return null;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                map[v] = na;
                if (!t.GetElementType().IsValueType && a.Rank == 1)
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && (v is IList || v is IDictionary) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object n = Activator.CreateInstance(t);
                map[v] = n;
                if (v is IList l) foreach (object e in l) ((IList)n).Add(CopyValue(e, map));
                else foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)n)[e.Key] = CopyValue(e.Value, map);
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                // The copy is registered before its fields are filled, so a [Serializable] object
                // reached through several fields stays one shared copy and cycles end. Unity's
                // Instantiate instead gives each such field its own separate copy.
                map[v] = n;
                CopyFields(v, n, map, true);
                return n;
            }
            return v;
        }
    }
}
