// Stand-in of the Unity engine: immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle) and the host's GUI clicks and screen text.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class IMGUI
    {
        internal static Vector2? armedPoint, clickPoint, heldPoint;
        internal static string armedLabel, clickLabel;
        internal static List<string> drawn = new List<string>();
        internal static string[] lastDrawn = new string[0];

        internal static void BeginFrame()
        {
            clickPoint = armedPoint; clickLabel = armedLabel;
            armedPoint = null; armedLabel = null;
            drawn.Clear();
            GUI.skin = null;
        }

        internal static void EndFrame()
        {
            clickPoint = null; clickLabel = null;
            lastDrawn = drawn.ToArray();
        }

        internal static void ResetState()
        {
            armedPoint = clickPoint = heldPoint = null;
            armedLabel = clickLabel = null;
            drawn.Clear(); lastDrawn = new string[0];
            GUI.skin = null;
            EventSystems.EventSystem.current = null;
        }

        // a click is used by the first button it hits
        internal static bool Clicked(Rect? rect, string label)
        {
            if (label != null) drawn.Add(label);
            if (rect.HasValue && clickPoint.HasValue && rect.Value.Contains(clickPoint.Value)) { clickPoint = null; return true; }
            if (label != null && label == clickLabel) { clickLabel = null; return true; }
            return false;
        }
    }

    public static partial class Host
    {
        /// <summary>Clicks the GUI point (GUI coordinates, top-left origin) in the next frame's OnGUI: the first GUI.Button (or RepeatButton) whose rect holds it is pressed.</summary>
        public static void ClickGUI(Vector2 guiPoint) { IMGUI.armedPoint = guiPoint; }
        /// <summary>Clicks the button with this label (GUILayout.Button or GUI.Button) in the next frame's OnGUI.</summary>
        public static void ClickGUI(string label) { IMGUI.armedLabel = label; }
        /// <summary>Holds the pointer at a GUI point until ReleaseGUI: GUI.RepeatButton under it is true every frame.</summary>
        public static void HoldGUI(Vector2 guiPoint) { IMGUI.heldPoint = guiPoint; }
        public static void ReleaseGUI() { IMGUI.heldPoint = null; }
        /// <summary>The texts that labels, text areas and buttons drew in the last completed frame, in drawing order.</summary>
        public static IReadOnlyList<string> GUIText => IMGUI.lastDrawn;
    }

    public class GUI
    {
        static GUISkin s_Skin;
        public static GUISkin skin { get { return s_Skin ?? (s_Skin = new GUISkin()); } set { s_Skin = value; } }

        public static bool Button(Rect position, string text) { return IMGUI.Clicked(position, text); }
        public static bool Button(Rect position, Texture image) { return IMGUI.Clicked(position, null); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return IMGUI.Clicked(position, null); }

        public static bool RepeatButton(Rect position, Texture image)
        {
            return (IMGUI.heldPoint.HasValue && position.Contains(IMGUI.heldPoint.Value)) || IMGUI.Clicked(position, null);
        }
    }

    public class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Label(string text, params GUILayoutOption[] options) { IMGUI.drawn.Add(text ?? ""); }
        public static string TextArea(string text, params GUILayoutOption[] options) { IMGUI.drawn.Add(text ?? ""); return text; }
        public static bool Button(string text, params GUILayoutOption[] options) { return IMGUI.Clicked(null, text); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(); }
    }

    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    public sealed class GUISkin : Object { }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }
}
