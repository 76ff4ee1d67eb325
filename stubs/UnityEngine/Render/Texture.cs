// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and Sprite (Unity engine): real pixel arrays, PNG encode/decode; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, R8 = 63, RG16 = 62 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, RFloat = 14, RHalf = 15, R8 = 16 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum SpritePackingMode { Tight = 0, Rectangle = 1 }

    public class Texture : Object
    {
        protected int w = 4, h = 4;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture
    {
        Color[] px;
        int px_owner;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        public Texture2D() : this(4, 4) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { w = Math.Max(1, width); h = Math.Max(1, height); format = textureFormat; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, int mipCount, bool linear) : this(width, height, textureFormat, true) { }

        public override int width { get => w; set => throw new NotSupportedException("Texture2D.width is read-only"); }
        public override int height { get => h; set => throw new NotSupportedException("Texture2D.height is read-only"); }
        static Color[] Fill(int n, Color c) { var a = new Color[n]; for (int i = 0; i < n; i++) a[i] = c; return a; }

        // Instantiate copies a texture member by member; the copy takes its own pixels on first use.
        Color[] Px
        {
            get
            {
                if (px != null && px_owner != GetInstanceID()) px = (Color[])px.Clone();
                px_owner = GetInstanceID();
                return px ??= Fill(w * h, new Color32(205, 205, 205, 205));
            }
        }
        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat) { x = ((x % w) + w) % w; y = ((y % h) + h) % h; }
            else { x = Math.Clamp(x, 0, w - 1); y = Math.Clamp(y, 0, h - 1); }
            return y * w + x;
        }

        public Color GetPixel(int x, int y) => Px[Index(x, y)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) Px[y * w + x] = color; }
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * w - 0.5f, fy = v * h - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color b = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.LerpUnclamped(a, b, ty);
        }
        public Color[] GetPixels() => (Color[])Px.Clone();
        public void SetPixels(Color[] colors) => SetPixels(0, 0, w, h, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) Px[(y + j) * w + x + i] = colors[j * blockWidth + i];
        }
        public Color32[] GetPixels32() { var p = Px; var r = new Color32[p.Length]; for (int i = 0; i < p.Length; i++) r[i] = p[i]; return r; }
        /// <summary>
        /// Does nothing, while Unity uploads the pixel changes to the GPU. Here nothing is drawn,
        /// so there is no copy to update.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// Does nothing, so the texture keeps its pixels. Unity instead copies the source rectangle
        /// from the active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        // PNG, 8-bit RGBA, rows top first (Unity's rows are bottom first).
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            var c = GetPixels32();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++) { var p = c[y * w + x]; raw.WriteByte(p.r); raw.WriteByte(p.g); raw.WriteByte(p.b); raw.WriteByte(p.a); }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8]; BE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head); s.Write(data);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte b in data) crc = Crc(crc, b);
            var t = new byte[4]; BE(t, 0, crc ^ 0xFFFFFFFF); s.Write(t);
        }
        static uint Crc(uint c, byte b) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; return c; }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Only held: setting it changes no render target, whereas in Unity it selects where
        /// rendering and ReadPixels happen.
        /// </summary>
        public static RenderTexture active { get; set; }
        public RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }
        public RenderTexture(RenderTexture textureToCopy) : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format) { }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        bool created;
        /// <summary>
        /// Only marks the texture created and returns true. No memory is allocated, whereas Unity
        /// allocates the texture on the GPU.
        /// </summary>
        public bool Create() { created = true; return true; }
    }

    public class Sprite : Object
    {
        Texture2D tex;
        Rect rect_ = new Rect(0f, 0f, 100f, 100f);
        Vector2 pivot_ = new Vector2(50f, 50f);
        float ppu = 100f;
        Vector4 border_;

        public Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) return null;
            return new Sprite { tex = texture, rect_ = rect, pivot_ = new Vector2(pivot.x * rect.width, pivot.y * rect.height), ppu = pixelsPerUnit, border_ = border };
        }

        public Texture2D texture => tex ??= new Texture2D((int)rect_.width, (int)rect_.height) { name = name };
        public Rect rect => rect_;
        public Rect textureRect => rect_;
        public Vector2 pivot => pivot_;
        public float pixelsPerUnit => ppu;
        public Bounds bounds
        {
            get
            {
                Vector2 size = rect_.size / ppu, c = (rect_.size * 0.5f - pivot_) / ppu;
                return new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(size.x, size.y, 0.2f));
            }
        }
        public Vector2[] uv
        {
            get
            {
                float tw = texture.width, th = texture.height;
                float x0 = rect_.xMin / tw, x1 = rect_.xMax / tw, y0 = rect_.yMin / th, y1 = rect_.yMax / th;
                return new[] { new Vector2(x0, y1), new Vector2(x1, y1), new Vector2(x0, y0), new Vector2(x1, y0) };
            }
        }
    }
}
