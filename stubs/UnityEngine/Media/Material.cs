// Stand-in of the Unity engine: materials (named properties held, nothing rendered) and shaders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        internal Renderer owner; // the renderer that made this per-renderer copy, or was given it
        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            props = new Dictionary<string, object>(source.props);
        }

        public Color color
        {
            get { return props.TryGetValue("_Color", out object v) ? (Color)v : Color.white; }
            set { props["_Color"] = value; }
        }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out object v) ? v as Texture : null; }
        public void SetFloat(string name, float value) { props[name] = value; }
    }

    public class Shader : Object
    {
        Shader() { }
        // Every non-empty name finds a shader of that name.
        public static Shader Find(string name) { return string.IsNullOrEmpty(name) ? null : new Shader { name = name }; }
        public bool isSupported { get { return true; } }
    }
}
