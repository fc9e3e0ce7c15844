// Stand-in for UnityEngine (CoreModule): textures with a CPU pixel buffer, render textures and Graphics.Blit.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Texture : Object
    {
        protected int _width;
        protected int _height;
        private Color32[] _pixels;

        public int width { get { return _width; } }
        public int height { get { return _height; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;

        // Pixels row by row from the bottom-left corner, as Unity stores them.
        internal Color32[] pixels
        {
            get
            {
                if (_pixels == null || _pixels.Length != _width * _height)
                {
                    _pixels = new Color32[_width * _height];
                }
                return _pixels;
            }
            set
            {
                _pixels = value;
            }
        }

        internal void DropPixels()
        {
            _pixels = null;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D()
            : this(0, 0)
        {
        }

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored and only the one full-size level exists, while Unity allocates a mip
        /// chain for the texture when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _width = width;
            _height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        private bool HasAlpha { get { return format != TextureFormat.RGB24; } }

        private Color32 Store(Color c)
        {
            Color32 p = c;
            if (!HasAlpha)
            {
                p.a = 255;
            }
            return p;
        }

        public Color[] GetPixels()
        {
            Color32[] src = pixels;
            Color[] result = new Color[src.Length];
            for (int i = 0; i < src.Length; i++)
            {
                result[i] = src[i];
            }
            return result;
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > _width || y + blockHeight > _height)
            {
                throw new ArgumentException("Texture2D.SetPixels: block is outside the texture");
            }
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Texture2D.SetPixels: array size is wrong");
            }
            Color32[] dst = pixels;
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    dst[(y + j) * _width + x + i] = Store(colors[j * blockWidth + i]);
                }
            }
        }

        // Copies from RenderTexture.active; with no active target the screen is read, and as
        // nothing renders it the region comes out black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            int sx = (int)source.x;
            int sy = (int)source.y;
            int w = (int)source.width;
            int h = (int)source.height;
            Color32[] dst = pixels;
            Color32[] src = from != null ? from.pixels : null;
            for (int j = 0; j < h; j++)
            {
                int ty = destY + j;
                if (ty < 0 || ty >= _height)
                {
                    continue;
                }
                for (int i = 0; i < w; i++)
                {
                    int tx = destX + i;
                    if (tx < 0 || tx >= _width)
                    {
                        continue;
                    }
                    if (src == null)
                    {
                        dst[ty * _width + tx] = new Color32(0, 0, 0, 255);
                        continue;
                    }
                    int fx = sx + i;
                    int fy = sy + j;
                    if (fx >= 0 && fy >= 0 && fx < from.width && fy < from.height)
                    {
                        dst[ty * _width + tx] = Store(src[fy * from.width + fx]);
                    }
                }
            }
        }

        // There is no GPU copy to upload to; the buffer is already what samplers would see.
        public void Apply()
        {
        }

        // Reads PNG data and resizes the texture to the image. There is no JPEG decoder here, so
        // any other data returns false and leaves the texture as it was.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            bool alpha;
            Color32[] decoded;
            if (!Png.Decode(data, out w, out h, out decoded, out alpha))
            {
                return false;
            }
            _width = w;
            _height = h;
            format = alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            pixels = decoded;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(_width, _height, pixels, HasAlpha);
        }

        // There is no JPEG codec here: the bytes are a PNG of the same pixels.
        public byte[] EncodeToJPG()
        {
            return Png.Encode(_width, _height, pixels, false);
        }
    }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> _temporaryPool = new List<RenderTexture>();

        public RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            _width = width;
            _height = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }

        public new int width
        {
            get { return _width; }
            set { _width = value; DropPixels(); }
        }

        public new int height
        {
            get { return _height; }
            set { _height = value; DropPixels(); }
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool isPowerOfTwo { get; set; }
        public bool useMipMap { get; set; }

        public void Release()
        {
            DropPixels();
        }

        // The contents become undefined; the buffer is kept as it is.
        public void DiscardContents()
        {
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            lock (_temporaryPool)
            {
                for (int i = 0; i < _temporaryPool.Count; i++)
                {
                    RenderTexture rt = _temporaryPool[i];
                    if (rt._width == width && rt._height == height && rt.depth == depthBuffer && rt.format == format)
                    {
                        _temporaryPool.RemoveAt(i);
                        return rt;
                    }
                }
            }
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null)
            {
                return;
            }
            lock (_temporaryPool)
            {
                if (!_temporaryPool.Contains(temp))
                {
                    // Entries stay in this pool until GetTemporary hands them out again, whereas
                    // Unity frees temporary render textures that go unused for a few frames.
                    _temporaryPool.Add(temp);
                }
            }
        }
    }

    public static class Graphics
    {
        // Without a GPU, a blit is a nearest-pixel copy of the source buffer; the material's
        // shader pass cannot run. A null destination is the screen, which nothing shows.
        public static void Blit(Texture source, RenderTexture dest)
        {
            // RenderTexture.active is left unchanged here, whereas Unity's Blit leaves dest as the
            // active render target, so a ReadPixels call right after a Blit reads whatever target
            // was active before unless the caller sets active itself.
            if (source == null || dest == null || source.width <= 0 || source.height <= 0)
            {
                return;
            }
            Color32[] src = source.pixels;
            Color32[] dst = dest.pixels;
            int dw = dest.width;
            int dh = dest.height;
            for (int y = 0; y < dh; y++)
            {
                int sy = y * source.height / dh;
                for (int x = 0; x < dw; x++)
                {
                    dst[y * dw + x] = src[sy * source.width + x * source.width / dw];
                }
            }
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
            Blit(source, dest);
        }
    }

    internal static class Png
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] _crcTable;

        public static byte[] Encode(int width, int height, Color32[] pixels, bool alpha)
        {
            int channels = alpha ? 4 : 3;
            byte[] raw = new byte[height * (width * channels + 1)];
            int o = 0;
            for (int row = 0; row < height; row++)
            {
                raw[o++] = 0;
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw[o++] = c.r;
                    raw[o++] = c.g;
                    raw[o++] = c.b;
                    if (alpha)
                    {
                        raw[o++] = c.a;
                    }
                }
            }
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }

            MemoryStream png = new MemoryStream();
            png.Write(Signature, 0, Signature.Length);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        public static bool Decode(byte[] data, out int width, out int height, out Color32[] pixels, out bool alpha)
        {
            width = height = 0;
            pixels = null;
            alpha = false;
            if (data == null || data.Length < 8)
            {
                return false;
            }
            for (int i = 0; i < 8; i++)
            {
                if (data[i] != Signature[i])
                {
                    return false;
                }
            }
            int bitDepth = 0, colorType = 0, interlace = 0;
            byte[] palette = null;
            byte[] paletteAlpha = null;
            MemoryStream idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int length = (int)ReadBigEndian(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (length < 0 || start + length > data.Length)
                {
                    return false;
                }
                if (type == "IHDR")
                {
                    width = (int)ReadBigEndian(data, start);
                    height = (int)ReadBigEndian(data, start + 4);
                    bitDepth = data[start + 8];
                    colorType = data[start + 9];
                    interlace = data[start + 12];
                }
                else if (type == "PLTE")
                {
                    palette = new byte[length];
                    Array.Copy(data, start, palette, 0, length);
                }
                else if (type == "tRNS")
                {
                    paletteAlpha = new byte[length];
                    Array.Copy(data, start, paletteAlpha, 0, length);
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, start, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                pos = start + length + 4;
            }
            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: return false;
            }
            if (width <= 0 || height <= 0 || interlace != 0 || (bitDepth != 8 && bitDepth != 16) || (colorType == 3 && (palette == null || bitDepth != 8)))
            {
                return false;
            }
            int bpp = channels * bitDepth / 8;
            int stride = width * bpp;
            byte[] raw = new byte[height * (stride + 1)];
            try
            {
                idat.Position = 0;
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0;
                    while (read < raw.Length)
                    {
                        int n = z.Read(raw, read, raw.Length - read);
                        if (n <= 0)
                        {
                            return false;
                        }
                        read += n;
                    }
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }

            byte[] prev = new byte[stride];
            byte[] cur = new byte[stride];
            pixels = new Color32[width * height];
            alpha = colorType == 4 || colorType == 6 || (colorType == 3 && paletteAlpha != null);
            int step = bitDepth / 8;
            for (int row = 0; row < height; row++)
            {
                int rowStart = row * (stride + 1);
                byte filter = raw[rowStart];
                for (int i = 0; i < stride; i++)
                {
                    int left = i >= bpp ? cur[i - bpp] : 0;
                    int up = prev[i];
                    int upLeft = i >= bpp ? prev[i - bpp] : 0;
                    int x = raw[rowStart + 1 + i];
                    switch (filter)
                    {
                        case 1: x += left; break;
                        case 2: x += up; break;
                        case 3: x += (left + up) / 2; break;
                        case 4: x += Paeth(left, up, upLeft); break;
                    }
                    cur[i] = (byte)x;
                }
                int y = height - 1 - row;
                for (int px = 0; px < width; px++)
                {
                    int s = px * bpp;
                    Color32 c;
                    switch (colorType)
                    {
                        case 0:
                            c = new Color32(cur[s], cur[s], cur[s], 255);
                            break;
                        case 2:
                            c = new Color32(cur[s], cur[s + step], cur[s + 2 * step], 255);
                            break;
                        case 3:
                            int index = cur[s];
                            c = 3 * index + 2 < palette.Length
                                ? new Color32(palette[3 * index], palette[3 * index + 1], palette[3 * index + 2], paletteAlpha != null && index < paletteAlpha.Length ? paletteAlpha[index] : (byte)255)
                                : new Color32(0, 0, 0, 255);
                            break;
                        case 4:
                            c = new Color32(cur[s], cur[s], cur[s], cur[s + step]);
                            break;
                        default:
                            c = new Color32(cur[s], cur[s + step], cur[s + 2 * step], cur[s + 3 * step]);
                            break;
                    }
                    pixels[y * width + px] = c;
                }
                byte[] swap = prev;
                prev = cur;
                cur = swap;
            }
            return true;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a);
            int pb = Math.Abs(p - b);
            int pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc)
            {
                return a;
            }
            return pb <= pc ? b : c;
        }

        private static void WriteChunk(Stream s, string type, byte[] payload)
        {
            byte[] head = new byte[8];
            WriteBigEndian(head, 0, (uint)payload.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            s.Write(head, 0, 8);
            s.Write(payload, 0, payload.Length);
            uint crc = Crc32(0, head, 4, 4);
            crc = Crc32(crc, payload, 0, payload.Length);
            byte[] tail = new byte[4];
            WriteBigEndian(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        internal static uint Crc32(uint crc, byte[] buffer, int offset, int count)
        {
            if (_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                _crcTable = table;
            }
            crc ^= 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
            {
                crc = _crcTable[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }

        private static void WriteBigEndian(byte[] b, int offset, uint v)
        {
            b[offset] = (byte)(v >> 24);
            b[offset + 1] = (byte)(v >> 16);
            b[offset + 2] = (byte)(v >> 8);
            b[offset + 3] = (byte)v;
        }

        private static uint ReadBigEndian(byte[] b, int offset)
        {
            return (uint)(b[offset] << 24 | b[offset + 1] << 16 | b[offset + 2] << 8 | b[offset + 3]);
        }
    }
}
