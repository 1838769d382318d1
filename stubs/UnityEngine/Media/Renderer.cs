// Stand-in of the Unity engine: renderers, TextMesh and ParticleSystem as state holders (nothing is drawn).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials
        {
            get { return (Material[])mats.Clone(); }
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }

        // First access gives this renderer its own copies, named "<name> (Instance)".
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < mats.Length; i++) mats[i] = Own(mats[i]);
                return (Material[])mats.Clone();
            }
            set { sharedMaterials = value; foreach (Material m in mats) if (m != null) m.owner = this; }
        }

        public Material material
        {
            get
            {
                if (mats.Length == 0 || mats[0] == null) return null;
                return mats[0] = Own(mats[0]);
            }
            set { sharedMaterial = value; if (value != null) value.owner = this; }
        }

        Material Own(Material m)
        {
            if (m == null || ReferenceEquals(m.owner, this)) return m;
            return new Material(m) { name = m.name + " (Instance)", owner = this };
        }

        // World bounds of the local box: a unit cube, or the sprite's box for a SpriteRenderer.
        public Bounds bounds
        {
            get
            {
                SpriteRenderer sr = this as SpriteRenderer;
                Bounds l = sr != null && sr.sprite != null ? sr.sprite.bounds : new Bounds(Vector3.zero, Vector3.one);
                Bounds b = new Bounds(transform.TransformPoint(l.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(l.center + new Vector3((i & 1) == 0 ? -l.extents.x : l.extents.x,
                        (i & 2) == 0 ? -l.extents.y : l.extents.y, (i & 4) == 0 ? -l.extents.z : l.extents.z)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] pts = { Vector3.zero, new Vector3(0, 0, 1) };

        public int positionCount
        {
            get { return pts.Length; }
            set { Vector3[] a = new Vector3[Math.Max(0, value)]; Array.Copy(pts, a, Math.Min(pts.Length, a.Length)); pts = a; }
        }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < pts.Length) pts[index] = position;
        }
        public Vector3 GetPosition(int index) { return pts[index]; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public float characterSize { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Stays true once Play has run, since no particle time passes here; in Unity a system that
        /// reaches its end stops playing.
        /// </summary>
        bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play(bool withChildren = true)
        {
            playing = true;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = true;
        }
    }
}
