// Stand-in of the Unity engine: Collider, BoxCollider, SphereCollider (shapes in local space).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        // local box (center, size) that holds the shape; a sphere fills it as an ellipsoid
        internal virtual void Shape(out Vector3 c, out Vector3 size) { c = Vector3.zero; size = Vector3.one; }
        internal virtual bool IsSphere => false;
        // local-to-world map: origin o and the world images of the local axes
        internal void Frame(out Vector3 o, out Vector3 ax, out Vector3 ay, out Vector3 az)
        {
            Transform t = transform;
            o = t.TransformPoint(Vector3.zero);
            ax = t.TransformPoint(Vector3.right) - o; ay = t.TransformPoint(Vector3.up) - o; az = t.TransformPoint(Vector3.forward) - o;
        }
        public Bounds bounds
        {
            get
            {
                Frame(out Vector3 o, out Vector3 ax, out Vector3 ay, out Vector3 az);
                Shape(out Vector3 c, out Vector3 s);
                Vector3 h = s * 0.5f, e;
                if (IsSphere) e = new Vector3(Len(ax.x, ay.x, az.x) * h.x, Len(ax.y, ay.y, az.y) * h.x, Len(ax.z, ay.z, az.z) * h.x);
                else e = new Vector3(Math.Abs(ax.x) * h.x + Math.Abs(ay.x) * h.y + Math.Abs(az.x) * h.z,
                    Math.Abs(ax.y) * h.x + Math.Abs(ay.y) * h.y + Math.Abs(az.y) * h.z, Math.Abs(ax.z) * h.x + Math.Abs(ay.z) * h.y + Math.Abs(az.z) * h.z);
                return new Bounds(o + ax * c.x + ay * c.y + az * c.z, e * 2f);
            }
        }
        static float Len(float a, float b, float c) => (float)Math.Sqrt(a * a + b * b + c * c);

        // distance along the ray to where it enters the shape (a ray starting inside hits nothing)
        internal bool Cast(Ray ray, out float dist)
        {
            dist = 0;
            Frame(out Vector3 o, out Vector3 ax, out Vector3 ay, out Vector3 az);
            float det = Vector3.Dot(ax, Vector3.Cross(ay, az));
            if (Math.Abs(det) < 1e-12f) return false;
            Vector3[] inv = { Vector3.Cross(ay, az) / det, Vector3.Cross(az, ax) / det, Vector3.Cross(ax, ay) / det };
            Vector3 d0 = ray.origin - o, lo = new Vector3(Vector3.Dot(inv[0], d0), Vector3.Dot(inv[1], d0), Vector3.Dot(inv[2], d0));
            Vector3 ld = new Vector3(Vector3.Dot(inv[0], ray.direction), Vector3.Dot(inv[1], ray.direction), Vector3.Dot(inv[2], ray.direction));
            Shape(out Vector3 c, out Vector3 s);
            Vector3 h = s * 0.5f, p = lo - c;
            if (IsSphere)
            {
                float A = Vector3.Dot(ld, ld), B = 2 * Vector3.Dot(p, ld), C = Vector3.Dot(p, p) - h.x * h.x, D = B * B - 4 * A * C;
                if (A == 0 || D < 0) return false;
                dist = (-B - (float)Math.Sqrt(D)) / (2 * A);
                return dist >= 0;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = At(p, i), di = At(ld, i), hi = At(h, i);
                if (Math.Abs(di) < 1e-12f) { if (Math.Abs(oi) > hi) return false; continue; }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            dist = tmin;
            return tmin <= tmax && tmin >= 0;
        }
        static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        internal override void Shape(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override bool IsSphere => true;
        /// <summary>
        /// The sphere is kept in local space, so a non-uniform scale stretches it into an ellipsoid
        /// in both bounds and Cast. Unity instead scales the radius by the largest axis of the
        /// scale, so the sphere stays round.
        /// </summary>
        internal override void Shape(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * (2 * radius); }
    }
}
