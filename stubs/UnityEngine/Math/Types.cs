// Stand-in of the Unity engine: Color, Color32, Rect, Bounds, Ray, LayerMask, Hash128.
using System;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white => new Color(1, 1, 1, 1);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        void SetMinMax(Vector3 lo, Vector3 hi) { extents = (hi - lo) * 0.5f; center = lo + extents; }
        public void Encapsulate(Vector3 p) => SetMinMax(
            new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z)),
            new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z)));
        public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
        public bool Intersects(Bounds b) =>
            min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct LayerMask
    {
        int mask;
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int v) => new LayerMask { mask = v };
    }

    public struct Hash128
    {
        ulong hi, lo;
        // the string's UTF-8 bytes hashed (MD5) into 128 bits
        public static Hash128 Compute(string s)
        {
            // The digest here is MD5, so the value and its hex text differ from what Unity's
            // Hash128.Compute gives for the same string; only equality between values made here
            // carries over.
            byte[] d = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(s ?? ""));
            return new Hash128 { hi = BitConverter.ToUInt64(d, 0), lo = BitConverter.ToUInt64(d, 8) };
        }
        public override string ToString()
        {
            byte[] d = new byte[16];
            BitConverter.TryWriteBytes(d.AsSpan(0, 8), hi); BitConverter.TryWriteBytes(d.AsSpan(8, 8), lo);
            return Convert.ToHexString(d).ToLowerInvariant();
        }
    }
}
