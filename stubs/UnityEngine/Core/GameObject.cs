// Stand-in of the Unity engine: GameObject (components, activation, tags, Find, primitives, messages).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType { Cube = 3 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true, m_Asset;
        internal SceneData m_Scene;

        public GameObject(string name, params Type[] components) : this(name, typeof(Transform), false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, Type transformType, bool _)
        {
            this.name = name;
            m_Transform = (Transform)Attach(transformType);
            m_Scene = Engine.NewObjectScene;
            Engine.objects.Add(this);
        }

        // a destroyed object's transform throws, as in the engine
        public Transform transform => m_Dead ? throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.") : m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag, unlike Unity, where setting a tag that is not defined
        /// throws.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any number is stored, unlike Unity, which accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !m_Dead && !m_Asset && m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(m_Scene);

        public void SetActive(bool value)
        {
            if (m_Active == value || m_Dead) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) { if (value) Engine.ActivateTree(this); else Engine.DeactivateTree(this); }
        }

        // creates and attaches a component without lifecycle calls
        internal Component Attach(Type type)
        {
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (m_Dead || componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract) { Debug.LogError("AddComponent failed: " + componentType); return null; }
            if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) return m_Transform.ReplaceWith(new RectTransform());
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform)) return m_Transform;
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = Attach(componentType);
            if (activeInHierarchy) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in m_Components) if (c is T t && !c.m_Dead) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Dead) return c; return null; }
        public Component GetComponent(string type) { foreach (Component c in m_Components) if ((c.GetType().Name == type || c.GetType().FullName == type) && !c.m_Dead) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); Collect(l, false, false); return l.ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { var a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default(T); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(l, true, includeInactive); return l.ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        void Collect<T>(List<T> l, bool children, bool includeInactive)
        {
            if (children && !includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_Components) if (c is T t && !c.m_Dead) l.Add(t);
            if (children) foreach (Transform ch in m_Transform.m_Children) ch.gameObject.Collect(l, true, includeInactive);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int i = path.IndexOf('/');
                string first = i < 0 ? path : path.Substring(0, i);
                foreach (GameObject go in Engine.objects)
                    if (!go.m_Dead && go.m_Transform.m_Parent == null && go.name == first)
                    {
                        Transform t = i < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(i + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (GameObject go in Engine.objects) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null here, and an empty array from
        /// FindGameObjectsWithTag, unlike Unity, which throws UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { foreach (GameObject go in Engine.objects) if (go.tag == tag && go.activeInHierarchy) return go; return null; }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray(); }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Adds no MeshFilter, so the cube has no mesh, unlike Unity's primitive, which carries
            // a MeshFilter holding the cube mesh.
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            go.AddComponent<BoxCollider>();
            return go;
        }

        public void SendMessage(string methodName) { Send(methodName, null, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, object value) { Send(methodName, value, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, options, false); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, options, false); }
        public void BroadcastMessage(string methodName) { Send(methodName, null, SendMessageOptions.RequireReceiver, true); }

        // to this object, or to it and its children; inactive objects get no messages
        void Send(string name, object arg, SendMessageOptions options, bool children)
        {
            bool received = false;
            foreach (Transform t in children ? GetComponentsInChildren<Transform>() : new[] { m_Transform })
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.m_Components.ToArray())
                        if (c is MonoBehaviour && !c.m_Dead) received |= Engine.SendTo(c, name, arg);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }
}
