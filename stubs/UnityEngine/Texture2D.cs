// Stand-in for the Unity engine's Texture2D (UnityEngine): a pixel grid (row 0 at the bottom) that can
// be written out as PNG. Nothing is rendered, so pixels read from the screen are black, and a loaded
// PNG or JPEG only gives its size.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color32[] _pixels;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The mipChain argument is ignored in this stub, while Unity gives the texture mip levels
        /// when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.format = format;
            Resize(width, height);
        }

        private void Resize(int newWidth, int newHeight)
        {
            width = Math.Max(0, newWidth);
            height = Math.Max(0, newHeight);
            _pixels = new Color32[width * height];
            for (int i = 0; i < _pixels.Length; i++)
            {
                _pixels[i] = new Color32(205, 205, 205, 255);
            }
        }

        // Copies the given screen rectangle to (destX, destY); the screen here is blank black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int px = destX + x;
                    int py = destY + y;
                    if (px >= 0 && px < width && py >= 0 && py < height)
                    {
                        _pixels[py * width + px] = new Color32(0, 0, 0, 255);
                    }
                }
            }
        }

        /// <summary>
        /// Empty in this stub, unlike Unity, where Apply uploads pixel changes to the GPU; here the
        /// pixel array that EncodeToPNG reads is already current.
        /// </summary>
        public void Apply()
        {
        }

        // Reads the size of a PNG or JPEG image; returns false (leaving the texture as it was) for
        // anything else.
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (!ReadImageSize(data, out w, out h))
            {
                return false;
            }
            format = TextureFormat.RGBA32;
            // Unity decodes the image into the texture's pixels, but this stub keeps only the
            // size, and Resize refills every pixel with the default gray.
            Resize(w, h);
            return true;
        }

        private static bool ReadImageSize(byte[] data, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (data == null)
            {
                return false;
            }
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = ReadBigEndian(data, 16, 4);
                h = ReadBigEndian(data, 20, 4);
                return true;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF)
                    {
                        return false;
                    }
                    byte marker = data[i + 1];
                    if (marker == 0xFF)
                    {
                        i++;
                        continue;
                    }
                    int length = ReadBigEndian(data, i + 2, 2);
                    bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (startOfFrame)
                    {
                        h = ReadBigEndian(data, i + 5, 2);
                        w = ReadBigEndian(data, i + 7, 2);
                        return true;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }

        private static int ReadBigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }

        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            byte[] raw = new byte[height * (1 + width * channels)];
            int k = 0;
            // PNG rows run top to bottom.
            for (int y = height - 1; y >= 0; y--)
            {
                raw[k++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = _pixels[y * width + x];
                    raw[k++] = c.r;
                    raw[k++] = c.g;
                    raw[k++] = c.b;
                    if (alpha)
                    {
                        raw[k++] = c.a;
                    }
                }
            }

            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteBigEndian(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            stream.Write(head, 0, 8);
            stream.Write(data, 0, data.Length);
            uint crc = Crc32(head, 4, 4, 0xFFFFFFFFu);
            crc = Crc32(data, 0, data.Length, crc) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            WriteBigEndian(tail, 0, (int)crc);
            stream.Write(tail, 0, 4);
        }

        private static uint Crc32(byte[] data, int offset, int count, uint crc)
        {
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return crc;
        }
    }
}
