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
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public TextureWrapMode wrapModeU { get => wrapMode; set => wrapMode = value; }
        public TextureWrapMode wrapModeV { get => wrapMode; set => wrapMode = value; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public int mipmapCount => 1;
        public Vector2 texelSize => new Vector2(1f / width, 1f / height);
        public bool isReadable => true;
        public IntPtr GetNativeTexturePtr() => IntPtr.Zero;
    }

    public class Texture2D : Texture
    {
        Color[] px;
        int px_owner;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public bool alphaIsTransparency { get; set; }

        public Texture2D() : this(4, 4) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { w = Math.Max(1, width); h = Math.Max(1, height); format = textureFormat; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, int mipCount, bool linear) : this(width, height, textureFormat, true) { }

        public override int width { get => w; set => throw new NotSupportedException("Texture2D.width is read-only"); }
        public override int height { get => h; set => throw new NotSupportedException("Texture2D.height is read-only"); }
        public static Texture2D whiteTexture => Filled(Color.white);
        public static Texture2D blackTexture => Filled(Color.black);
        public static Texture2D redTexture => Filled(Color.red);
        public static Texture2D grayTexture => Filled(Color.gray);
        static Texture2D Filled(Color c) { var t = new Texture2D(4, 4); t.SetPixels(Fill(16, c)); return t; }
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
        public Color GetPixel(int x, int y, int mipLevel) => GetPixel(x, y);
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) Px[y * w + x] = color; }
        public void SetPixel(int x, int y, Color color, int mipLevel) => SetPixel(x, y, color);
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
        public Color[] GetPixels(int miplevel) => GetPixels();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = Px[(y + j) * w + x + i];
            return r;
        }
        public void SetPixels(Color[] colors) => SetPixels(0, 0, w, h, colors);
        public void SetPixels(Color[] colors, int miplevel) => SetPixels(colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) Px[(y + j) * w + x + i] = colors[j * blockWidth + i];
        }
        public Color32[] GetPixels32() { var p = Px; var r = new Color32[p.Length]; for (int i = 0; i < p.Length; i++) r[i] = p[i]; return r; }
        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < w * h) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < w * h; i++) Px[i] = colors[i];
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Reinitialize(int width, int height) { w = Math.Max(1, width); h = Math.Max(1, height); px = null; return true; }
        public bool Reinitialize(int width, int height, TextureFormat f, bool hasMipMap) { format = f; return Reinitialize(width, height); }
        public bool Resize(int width, int height) => Reinitialize(width, height);
        public bool Resize(int width, int height, TextureFormat f, bool hasMipMap) => Reinitialize(width, height, f, hasMipMap);
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Compress(bool highQuality) { }
        public byte[] GetRawTextureData() { var c = GetPixels32(); var b = new byte[c.Length * 4]; for (int i = 0; i < c.Length; i++) { b[i * 4] = c[i].r; b[i * 4 + 1] = c[i].g; b[i * 4 + 2] = c[i].b; b[i * 4 + 3] = c[i].a; } return b; }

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
        public byte[] EncodeToJPG() => EncodeToPNG();
        public byte[] EncodeToJPG(int quality) => EncodeToPNG();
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

        // Reads 8-bit non-interlaced PNGs (grey, RGB, RGBA, grey+alpha, palette); other data leaves the texture as it was.
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            try
            {
                if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80) return false;
                int pos = 8, iw = 0, ih = 0, depth = 0, ctype = 0, interlace = 0;
                byte[] pal = null, trns = null;
                var idat = new MemoryStream();
                while (pos + 8 <= data.Length)
                {
                    int len = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
                    string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    int d = pos + 8;
                    if (type == "IHDR") { iw = (data[d] << 24) | (data[d + 1] << 16) | (data[d + 2] << 8) | data[d + 3]; ih = (data[d + 4] << 24) | (data[d + 5] << 16) | (data[d + 6] << 8) | data[d + 7]; depth = data[d + 8]; ctype = data[d + 9]; interlace = data[d + 12]; }
                    else if (type == "PLTE") { pal = new byte[len]; Array.Copy(data, d, pal, 0, len); }
                    else if (type == "tRNS") { trns = new byte[len]; Array.Copy(data, d, trns, 0, len); }
                    else if (type == "IDAT") idat.Write(data, d, len);
                    else if (type == "IEND") break;
                    pos = d + len + 4;
                }
                if (depth != 8 || interlace != 0 || iw <= 0 || ih <= 0) return false;
                int ch = ctype switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
                if (ch == 0) return false;
                idat.Position = 0;
                var raw = new MemoryStream();
                using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
                byte[] r = raw.ToArray();
                int stride = iw * ch;
                var prev = new byte[stride]; var cur = new byte[stride];
                var outp = new Color32[iw * ih];
                for (int y = 0; y < ih; y++)
                {
                    int f = r[y * (stride + 1)];
                    Array.Copy(r, y * (stride + 1) + 1, cur, 0, stride);
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= ch ? cur[i - ch] : 0, b = prev[i], c = i >= ch ? prev[i - ch] : 0;
                        int add = f switch { 1 => a, 2 => b, 3 => (a + b) / 2, 4 => Paeth(a, b, c), _ => 0 };
                        cur[i] = (byte)(cur[i] + add);
                    }
                    for (int x = 0; x < iw; x++)
                    {
                        int o = x * ch; Color32 p;
                        switch (ctype)
                        {
                            case 0: p = new Color32(cur[o], cur[o], cur[o], 255); break;
                            case 2: p = new Color32(cur[o], cur[o + 1], cur[o + 2], 255); break;
                            case 3: int k = cur[o]; p = new Color32(pal[k * 3], pal[k * 3 + 1], pal[k * 3 + 2], trns != null && k < trns.Length ? trns[k] : (byte)255); break;
                            case 4: p = new Color32(cur[o], cur[o], cur[o], cur[o + 1]); break;
                            default: p = new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]); break;
                        }
                        outp[(ih - 1 - y) * iw + x] = p;
                    }
                    var t = prev; prev = cur; cur = t;
                }
                w = iw; h = ih; px = null;
                SetPixels32(outp);
                return true;
            }
            catch (Exception) { return false; }
        }
        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }
        public RenderTexture(RenderTexture textureToCopy) : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format) { }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool enableRandomWrite { get; set; }
        bool created;
        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
        public bool IsCreated() => created;
        public void DiscardContents() { }
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) { temp?.Release(); }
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
        public Vector2 textureRectOffset => Vector2.zero;
        public Vector2 pivot => pivot_;
        public float pixelsPerUnit => ppu;
        public Vector4 border => border_;
        public bool packed => false;
        public Texture2D associatedAlphaSplitTexture => null;
        public Bounds bounds
        {
            get
            {
                Vector2 size = rect_.size / ppu, c = (rect_.size * 0.5f - pivot_) / ppu;
                return new Bounds(new Vector3(c.x, c.y, 0f), new Vector3(size.x, size.y, 0.2f));
            }
        }
        public Vector2[] vertices
        {
            get { Bounds b = bounds; return new[] { new Vector2(b.min.x, b.max.y), new Vector2(b.max.x, b.max.y), new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.min.y) }; }
        }
        public ushort[] triangles => new ushort[] { 0, 1, 3, 3, 2, 0 };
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
