// Stand-in of the Unity engine: UI components (UnityEngine.UI), UnityEvent/UnityAction, UIBehaviour, EventSystem, Assert; state holders, no drawing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        // runtime listeners, as in Unity not copied with the object
        [NonSerialized] List<UnityAction> m_Calls;
        /// <summary>
        /// Only AddListener and Invoke exist here. Unity's UnityEvent also has RemoveListener,
        /// RemoveAllListeners and listeners set up in the editor.
        /// </summary>
        public void AddListener(UnityAction call) { (m_Calls ??= new List<UnityAction>()).Add(call); }
        public void Invoke() { if (m_Calls != null) foreach (UnityAction c in m_Calls.ToArray()) c(); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    // no UI layout here: the pointer is never over the UI
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
        public bool IsPointerOverGameObject(int pointerId) { return false; }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// This class has no members, unlike Unity's Assert, which offers IsTrue, AreEqual and others.
    /// </summary>
    public static class Assert { }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class InputField : Selectable
    {
        string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Slider : Selectable
    {
        public float minValue = 0f, maxValue = 1f;
        float m_Value;
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
