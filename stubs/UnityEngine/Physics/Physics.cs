// Stand-in of the Unity engine: Physics, Rigidbody, ForceMode, RaycastHit, Collision (plain integration and overlap events, no collision response).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's force modes exist here. Unity also has Acceleration and VelocityChange,
    /// and this stub has neither.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f, drag;
        public bool useGravity = true, isKinematic, freezeRotation;
        Vector3 accel, dv;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force) accel += force / mass;
            else dv += force / mass;
        }
        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += dv + (accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
                velocity *= Math.Max(0f, 1f - drag * dt);
                if (velocity.sqrMagnitude > 0) transform.position += velocity * dt;
            }
            accel = dv = Vector3.zero;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    /// <summary>
    /// Only the other collider is carried. Unity's Collision also gives contact points, impulse and
    /// relative velocity, and this stub has none of them.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            ray.direction = ray.direction.normalized;
            if (ray.direction.sqrMagnitude == 0) return false;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Cast(ray, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
                }
            }
            return found;
        }

        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        // an unordered pair of colliders, compared by reference
        readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider a, b;
            public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
            public bool Equals(Pair o) => (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }
        // pairs now overlapping; true for a trigger pair
        static Dictionary<Pair, bool> touching = new Dictionary<Pair, bool>();

        internal static void ResetState() { touching = new Dictionary<Pair, bool>(); gravity = new Vector3(0, -9.81f, 0); }

        internal static void Step(float dt)
        {
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            if (bodies.Length == 0 && touching.Count == 0) return;
            foreach (Rigidbody rb in bodies)
                if (rb != null && rb.gameObject.activeInHierarchy) rb.Integrate(dt);

            var cs = new List<(Collider c, Bounds b, Rigidbody rb)>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (Live(c)) cs.Add((c, c.bounds, c.attachedRigidbody));
            var now = new Dictionary<Pair, bool>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    var (p, q) = (cs[i], cs[j]);
                    // Overlap is tested on the axis-aligned bounds boxes, not on the real shapes.
                    // Two spheres whose boxes meet only at a corner report contact here, where
                    // Unity tests the exact shapes and would report none.
                    if ((p.rb == null && q.rb == null) || ReferenceEquals(p.rb, q.rb) || !p.b.Intersects(q.b)) continue;
                    bool trigger = p.c.isTrigger || q.c.isTrigger;
                    // collisions need a body that is not kinematic; triggers need any body
                    if (!trigger && (p.rb == null || p.rb.isKinematic) && (q.rb == null || q.rb.isKinematic)) continue;
                    now[new Pair(p.c, q.c)] = trigger;
                }
            var old = touching;
            touching = now;
            foreach (var kv in now) Notify(kv.Key, old.ContainsKey(kv.Key) ? "Stay" : "Enter", kv.Value);
            foreach (var kv in old)
                if (!now.ContainsKey(kv.Key) && Live(kv.Key.a) && Live(kv.Key.b)) Notify(kv.Key, "Exit", kv.Value);
        }

        static void Notify(Pair p, string phase, bool trigger)
        {
            if (Live(p.a)) Send(p.a, p.b, phase, trigger);
            if (Live(p.b)) Send(p.b, p.a, phase, trigger);
        }

        // tells self's object (and its body's object when that is another) about other
        static void Send(Collider self, Collider other, string phase, bool trigger)
        {
            object arg = trigger ? other : new Collision { collider = other };
            string msg = (trigger ? "OnTrigger" : "OnCollision") + phase;
            GameObject go = self.gameObject;
            go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != go) body.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
