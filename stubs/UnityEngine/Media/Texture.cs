// Stand-in of the Unity engine: textures with real pixels (Color32, rows bottom-up), render textures, Graphics.Blit and sprites.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public class Texture : Object
    {
        internal int w, h;
        internal Color32[] px; // null while blank, allocated on first write
        protected Texture() { }
        public int width { get { return w; } }
        public int height { get { return h; } }
        internal Color32[] Px { get { return px ??= new Color32[w * h]; } }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { w = width; h = height; format = textureFormat; }

        public Color GetPixel(int x, int y)
        {
            if (px == null) return new Color(0, 0, 0, 0);
            // Out-of-range coordinates are always clamped to the edge here; Unity clamps or
            // repeats them by the texture's wrap mode, which defaults to repeat.
            Color32 c = px[Math.Clamp(y, 0, h - 1) * w + Math.Clamp(x, 0, w - 1)];
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            Px[y * w + x] = new Color32(B(color.r), B(color.g), B(color.b), B(color.a));
        }

        static byte B(float f) { return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f); }

        /// <summary>
        /// Empty: pixels written by SetPixel reach Graphics.Blit at once here, while in Unity a
        /// blit reads the GPU copy that Apply uploads.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null) return; // no screen contents exist here
            int sx = (int)source.x, sy = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int X = sx + x, Y = sy + y, dx = destX + x, dy = destY + y;
                    if (X < 0 || Y < 0 || X >= rt.w || Y >= rt.h || dx < 0 || dy < 0 || dx >= w || dy >= h) continue;
                    Px[dy * w + dx] = rt.px == null ? default(Color32) : rt.px[Y * rt.w + X];
                }
        }

        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            StbImageSharp.ImageResult r;
            try { r = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (r == null) return false;
            w = r.Width; h = r.Height; px = new Color32[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int i = ((h - 1 - y) * w + x) * 4;
                    px[y * w + x] = new Color32(r.Data[i], r.Data[i + 1], r.Data[i + 2], r.Data[i + 3]);
                }
            format = data[0] == 0xFF ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            byte[] d = new byte[w * h * 4];
            if (px != null)
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = px[y * w + x];
                        int i = ((h - 1 - y) * w + x) * 4;
                        d[i] = c.r; d[i + 1] = c.g; d[i + 2] = c.b; d[i + 3] = c.a;
                    }
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(d, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        /// <summary>
        /// Depth and format are ignored; pixels are always stored as Color32.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            // A new texture on each call, not one taken from Unity's pool of temporaries.
            return new RenderTexture(width, height, depthBuffer, format);
        }
        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.px = null; }
    }

    public sealed class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null); }

        // The material's effect is not rendered: the pixels are copied (scaled to dest's size).
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
            if (source == null || dest == null) return;
            if (source.px == null) { dest.px = null; return; }
            Color32[] d = new Color32[dest.w * dest.h];
            for (int y = 0; y < dest.h; y++)
                for (int x = 0; x < dest.w; x++)
                    d[y * dest.w + x] = source.px[(int)((long)y * source.h / dest.h) * source.w + (int)((long)x * source.w / dest.w)];
            // RenderTexture.active is left unchanged, whereas Unity makes dest the active target
            // after a blit.
            dest.px = d;
        }
    }

    public class Sprite : Object
    {
        Rect rect;
        Vector2 pivotN;
        float pixelsPerUnit;
        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { rect = rect, pivotN = pivot, pixelsPerUnit = pixelsPerUnit };
        }

        public Bounds bounds
        {
            get
            {
                var s = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                return new Bounds(new Vector3((0.5f - pivotN.x) * s.x, (0.5f - pivotN.y) * s.y, 0f), s);
            }
        }
    }
}
