// Stand-in for UnityEngine's Texture, Texture2D, RenderTexture, Sprite and MovieTexture (engine not available):
// sizes only, no pixels are drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>Base of the textures: a size.</summary>
    public class Texture : Object
    {
        public int width { get; set; } = 8;

        public int height { get; set; } = 8;
    }

    /// <summary>A texture in memory; encodes as a black PNG of its size.</summary>
    public class Texture2D : Texture
    {
        public Texture2D() : this(8, 8)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
            format = textureFormat;
        }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        /// <summary>Reads pixels from the active render target (nothing to read in the stand-in).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        /// <summary>A PNG of the texture's size (the stand-in has no pixels, so it is black).</summary>
        public byte[] EncodeToPNG()
        {
            int w = Math.Max(1, width);
            int h = Math.Max(1, height);
            byte[] raw = new byte[(w * 3 + 1) * h];
            byte[] compressed;
            using (MemoryStream packed = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Fastest, true))
                {
                    z.Write(raw, 0, raw.Length);
                }
                compressed = packed.ToArray();
            }
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                byte[] header = new byte[13];
                WriteInt(header, 0, w);
                WriteInt(header, 4, h);
                header[8] = 8;
                header[9] = 2;
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        /// <summary>Takes the size from PNG bytes; other data leaves the size unchanged.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71)
            {
                return false;
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteInt(length, 0, data.Length);
            stream.Write(length, 0, 4);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                body[i] = (byte)type[i];
            }
            Array.Copy(data, 0, body, 4, data.Length);
            stream.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            byte[] check = new byte[4];
            WriteInt(check, 0, (int)~crc);
            stream.Write(check, 0, 4);
        }
    }

    /// <summary>A texture a camera can render into.</summary>
    public class RenderTexture : Texture
    {
        public RenderTexture() : this(256, 256, 0)
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public void Release()
        {
        }
    }

    /// <summary>A sprite (no image data in the stand-in).</summary>
    public class Sprite : Object
    {
    }

    /// <summary>A movie texture: plays for its duration of unscaled time (no frames are decoded).</summary>
    public class MovieTexture : Texture
    {
        private float m_StartedAt = -1f;
        private float m_PausedTime;

        /// <summary>Length in seconds (host-set; placeholder 1 s).</summary>
        public float duration { get; set; } = 1f;

        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return m_StartedAt >= 0f && (loop || Time.unscaledTime - m_StartedAt < duration); }
        }

        public void Play()
        {
            if (m_StartedAt < 0f)
            {
                m_StartedAt = Time.unscaledTime - m_PausedTime;
            }
        }
    }
}
