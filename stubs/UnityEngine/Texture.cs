// Stand-in for Unity's UnityEngine.Texture, Texture2D, RenderTexture and Cubemap: nothing is drawn on the
// GPU. A Texture2D holds its pixels in a real array (Set/GetPixel(s), PNG encoding of them); a render
// texture holds its settings and created flag; Graphics never writes into it, so ReadPixels from it leaves
// the texture's pixels as they are.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        ARGBHalf = 2,
        RFloat = 14
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
        Linear = 1,
        sRGB = 2
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public int width => m_Width;
        public int height => m_Height;
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
        public int anisoLevel = 1;
    }

    public class Texture2D : Texture
    {
        private readonly TextureFormat m_Format;
        private Color[] m_Pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

        /// <summary>
        /// Unlike Unity, mipChain and linear are ignored: no mip levels are built and the colour
        /// space changes nothing.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = width;
            m_Height = height;
            m_Format = textureFormat;
            m_Pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length) throw new ArgumentException("SetPixels: array size does not match the texture");
            m_Pixels = (Color[])colors.Clone();
        }

        /// <summary>The pixel at x, y (y = 0 is the bottom row), outside coordinates clamped or repeated by wrapMode.</summary>
        public Color GetPixel(int x, int y) => m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];

        private int Wrap(int v, int size) => wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(v, 0, size - 1) : ((v % size) + size) % size;

        public Color32[] GetPixels32()
        {
            var result = new Color32[m_Pixels.Length];
            for (int i = 0; i < result.Length; i++) result[i] = m_Pixels[i];
            return result;
        }

        /// <summary>Nothing is rendered into render textures, so there is nothing to read: the pixels stay.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>
        /// Unity's Apply uploads the pixels to the GPU. With no GPU here, both overloads do
        /// nothing, and SetPixels already takes effect.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        /// <summary>The pixels as a PNG file (8-bit RGB or RGBA after the format, top row first).</summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = m_Format != TextureFormat.RGB24;
            var raw = new MemoryStream();
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[y * m_Width + x];
                    raw.WriteByte(c.r);
                    raw.WriteByte(c.g);
                    raw.WriteByte(c.b);
                    if (alpha) raw.WriteByte(c.a);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            WriteInt(header, 0, m_Width);
            WriteInt(header, 4, m_Height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 8];
            WriteInt(chunk, 0, data.Length);
            for (int i = 0; i < 4; i++) chunk[4 + i] = (byte)type[i];
            Array.Copy(data, 0, chunk, 8, data.Length);
            png.Write(chunk, 0, chunk.Length);
            var crc = new byte[4];
            WriteInt(crc, 0, (int)Crc32(chunk, 4, chunk.Length - 4));
            png.Write(crc, 0, 4);
        }

        private static uint Crc32(byte[] data, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }

    public class RenderTexture : Texture
    {
        private bool m_Created;

        /// <summary>
        /// Unity keeps depth, format and readWrite as the render texture's settings. Here all three
        /// are ignored; only the size is stored.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>The render texture that ReadPixels would read from.</summary>
        public static RenderTexture active { get; set; }

        public int antiAliasing = 1;
        public bool autoGenerateMips = true;
        public bool useMipMap;

        public bool Create() => m_Created = true;
        public bool IsCreated() => m_Created;
        public void Release() => m_Created = false;
        public void DiscardContents() { }

        /// <summary>
        /// Unity hands out pooled render textures and reuses released ones. Here every call makes a
        /// new texture, and ReleaseTemporary destroys it.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) =>
            new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);

        public static void ReleaseTemporary(RenderTexture temp) => Destroy(temp);
    }

    public class Cubemap : Texture
    {
    }
}
