// Stand-in of the Unity engine: Time, Input (fed by the host, latched once per frame) and Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Time, Input and Screen with values the host supplies. Latch copies the
    /// host's requested mouse, buttons, keys and touches into the current state once per frame. It
    /// keeps the previous frame's state so that the Down, Up, axis and touch-phase queries can
    /// compare the two.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        // the host's clock: the sum of the frames' times
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
        internal static void ResetState() { deltaTime = time = 0; frameCount = 0; }
    }

    /// <summary>
    /// Unity's TouchPhase also has Canceled, which is absent here, so a touch here can only leave
    /// through Ended.
    /// </summary>
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { F = 102 }

    public class Gyroscope
    {
        internal Quaternion m_Attitude = Quaternion.identity;
        public bool enabled { get; set; }
        public Quaternion attitude => enabled ? m_Attitude : Quaternion.identity;
    }

    public static class Input
    {
        internal static Vector3 s_ReqMouse;
        internal static readonly bool[] s_ReqButtons = new bool[3];
        internal static bool s_ReleaseNext, s_Fresh = true;
        internal static readonly HashSet<KeyCode> s_ReqKeys = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static Touch[] s_ReqTouches = new Touch[0];
        static Vector3 s_Mouse, s_PrevMouse;
        static bool[] s_Cur = new bool[3], s_Prev = new bool[3];
        static HashSet<KeyCode> s_CurKeys = new HashSet<KeyCode>(), s_PrevKeys = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];
        static Gyroscope s_Gyro = new Gyroscope();

        public static Vector3 mousePosition => s_Mouse;
        public static bool GetMouseButton(int button) { return s_Cur[button]; }
        public static bool GetMouseButtonDown(int button) { return s_Cur[button] && !s_Prev[button]; }
        public static bool GetMouseButtonUp(int button) { return !s_Cur[button] && s_Prev[button]; }

        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static bool GetKeyDown(KeyCode key) { return s_CurKeys.Contains(key) && !s_PrevKeys.Contains(key); }

        // axes the host set win; otherwise mouse motion (sensitivity 0.1)
        public static float GetAxis(string axisName)
        {
            // An axis the host never set, other than Mouse X or Mouse Y, gives 0 here, whereas
            // Unity throws an ArgumentException for an axis not set up in its Input Manager.
            if (s_Axes.TryGetValue(axisName, out float v)) return v;
            switch (axisName)
            {
                case "Mouse X": return (s_Mouse.x - s_PrevMouse.x) * 0.1f;
                case "Mouse Y": return (s_Mouse.y - s_PrevMouse.y) * 0.1f;
            }
            return 0f;
        }

        public static Vector3 acceleration { get; internal set; }
        public static Gyroscope gyro => s_Gyro;

        internal static void Latch(float dt)
        {
            s_PrevMouse = s_Fresh ? s_ReqMouse : s_Mouse; s_Mouse = s_ReqMouse; s_Fresh = false;
            (s_Prev, s_Cur) = (s_Cur, s_Prev); Array.Copy(s_ReqButtons, s_Cur, 3);
            if (s_ReleaseNext) { s_ReleaseNext = false; s_ReqButtons[0] = false; }
            (s_PrevKeys, s_CurKeys) = (s_CurKeys, s_PrevKeys); s_CurKeys.Clear(); s_CurKeys.UnionWith(s_ReqKeys);
            // phases and deltas come from comparing the host's touches with last frame's, by fingerId
            var list = new List<Touch>();
            foreach (Touch t in s_ReqTouches)
            {
                int k = Array.FindIndex(s_Touches, o => o.fingerId == t.fingerId && o.phase != TouchPhase.Ended);
                Touch n = t;
                n.deltaTime = dt;
                n.deltaPosition = k < 0 ? Vector2.zero : t.position - s_Touches[k].position;
                n.phase = k < 0 ? TouchPhase.Began : n.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                list.Add(n);
            }
            foreach (Touch o in s_Touches)
                if (o.phase != TouchPhase.Ended && !Array.Exists(s_ReqTouches, t => t.fingerId == o.fingerId))
                {
                    Touch e = o; e.phase = TouchPhase.Ended; e.deltaPosition = Vector2.zero; e.deltaTime = dt; list.Add(e);
                }
            s_Touches = list.ToArray();
        }

        internal static void ResetState()
        {
            s_ReqMouse = s_Mouse = s_PrevMouse = Vector3.zero; s_Fresh = true; s_ReleaseNext = false;
            Array.Clear(s_ReqButtons, 0, 3); Array.Clear(s_Cur, 0, 3); Array.Clear(s_Prev, 0, 3);
            s_ReqKeys.Clear(); s_CurKeys.Clear(); s_PrevKeys.Clear(); s_Axes.Clear();
            s_ReqTouches = new Touch[0]; s_Touches = new Touch[0];
            acceleration = Vector3.zero; s_Gyro = new Gyroscope();
        }
    }

    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3 }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// Scripts can assign orientation in Unity but not here; it only follows the size the host
        /// sets.
        /// </summary>
        public static ScreenOrientation orientation { get; private set; } = ScreenOrientation.Portrait;
        internal static void Set(int w, int h) { width = w; height = h; orientation = w > h ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait; }
        internal static void ResetState() { Set(1080, 1920); fullScreen = true; sleepTimeout = SleepTimeout.SystemSetting; }
    }
}
