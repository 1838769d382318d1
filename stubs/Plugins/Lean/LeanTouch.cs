// Stand-in of the Lean Touch plug-in: a LeanTouch component turns Input (touches, else mouse button 0) into fingers each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lean
{
    public class LeanFinger
    {
        public int Index;
        public float Age;
        public Vector2 StartScreenPosition, LastScreenPosition, ScreenPosition;
        internal float downTime;

        public Vector2 DeltaScreenPosition { get { return ScreenPosition - LastScreenPosition; } }
        public bool IsOverGui { get { return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(Index); } }

        public Ray GetRay(Camera camera = null)
        {
            if (camera == null) camera = Camera.main;
            return camera != null ? camera.ScreenPointToRay(ScreenPosition) : new Ray();
        }
    }

    public class LeanTouch : MonoBehaviour
    {
        public const float TapThreshold = 0.5f, TapDistance = 20f;
        public static List<LeanFinger> Fingers = new List<LeanFinger>();
        public static event Action<LeanFinger> OnFingerTap, OnFingerDrag;
        static LeanTouch owner;

        // Ratio of the distance between the first two fingers to that of the last frame; 1 with fewer fingers.
        public static float PinchScale
        {
            get
            {
                if (Fingers.Count < 2) return 1;
                // The pinch ratio here uses only the first two fingers. Lean Touch instead
                // compares the average distance of every finger from their centre.
                float last = Vector2.Distance(Fingers[0].LastScreenPosition, Fingers[1].LastScreenPosition);
                return last > 0 ? Vector2.Distance(Fingers[0].ScreenPosition, Fingers[1].ScreenPosition) / last : 1;
            }
        }

        // Average movement of the fingers this frame.
        public static Vector2 DragDelta
        {
            get
            {
                var d = Vector2.zero;
                foreach (var f in Fingers) d += f.DeltaScreenPosition;
                return Fingers.Count > 0 ? d / Fingers.Count : d;
            }
        }

        public static void ScaleObject(Transform transform, float scale)
        {
            if (transform != null && scale > 0) transform.localScale *= scale;
        }

        // Moves the object so that its point on the screen moves by deltaPosition.
        public static void MoveObject(Transform transform, Vector2 deltaPosition, Camera camera = null)
        {
            if (camera == null) camera = Camera.main;
            if (transform == null || camera == null) return;
            Vector3 sp = camera.WorldToScreenPoint(transform.position);
            sp += new Vector3(deltaPosition.x, deltaPosition.y, 0);
            transform.position = camera.ScreenToWorldPoint(sp);
        }

        protected void Update()
        {
            if (owner == null) { owner = this; Fingers.Clear(); }
            if (owner != this) return;
            var seen = new List<LeanFinger>();
            var up = new List<LeanFinger>();
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch t = Input.GetTouch(i);
                    var f = Track(t.fingerId, t.position);
                    seen.Add(f);
                    if (t.phase == TouchPhase.Ended) up.Add(f);
                }
            }
            else if (Input.GetMouseButton(0) || (Input.GetMouseButtonUp(0) && Find(0) != null))
            {
                var f = Track(0, Input.mousePosition);
                seen.Add(f);
                if (!Input.GetMouseButton(0)) up.Add(f);
            }
            foreach (var f in Fingers) if (!seen.Contains(f)) up.Add(f);
            foreach (var f in seen)
                if (f.DeltaScreenPosition != Vector2.zero && OnFingerDrag != null) OnFingerDrag(f);
            // A lifted finger leaves Fingers in the same frame, before OnFingerTap is raised. In
            // Lean Touch, a finger that goes up still appears in the list for that frame.
            Fingers.RemoveAll(up.Contains);
            foreach (var f in up)
            {
                bool tap = f.Age <= TapThreshold && Vector2.Distance(f.ScreenPosition, f.StartScreenPosition) < TapDistance;
                if (tap && OnFingerTap != null) OnFingerTap(f);
            }
        }

        static LeanFinger Find(int index) { return Fingers.Find(f => f.Index == index); }

        static LeanFinger Track(int index, Vector2 pos)
        {
            var f = Find(index);
            if (f == null)
            {
                f = new LeanFinger { Index = index, StartScreenPosition = pos, ScreenPosition = pos, downTime = Time.time };
                Fingers.Add(f);
            }
            f.LastScreenPosition = f.ScreenPosition;
            f.ScreenPosition = pos;
            f.Age = Time.time - f.downTime;
            return f;
        }
    }
}
