// Stand-in for UnityEngine.Texture and Texture2D (Unity engine): sizes and pixels; `.png` files
// are decoded for real (System.IO.Compression.ZLibStream); nothing is drawn.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width => m_Width;

        public virtual int height => m_Height;
    }

    public class Texture2D : Texture
    {
        /// <summary>Row by row from the bottom row up, as Unity keeps them.</summary>
        private Color32[] m_Pixels;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color32[width * height];
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])m_Pixels.Clone();
        }

        internal static Texture2D FromPng(byte[] data)
        {
            Texture2D texture = new Texture2D(0, 0);
            texture.m_Pixels = DecodePng(data, out texture.m_Width, out texture.m_Height);
            return texture;
        }

        /// <summary>Non-interlaced PNG of any colour type and bit depth.</summary>
        static Color32[] DecodePng(byte[] png, out int width, out int height)
        {
            width = height = 0;
            if (png == null || png.Length < 8 || BinaryPrimitives.ReadUInt64BigEndian(png) != 0x89504E470D0A1A0A)
            {
                throw new InvalidDataException("not a PNG");
            }
            int depth = 0, colour = 0, interlace = 0;
            byte[] palette = new byte[0], transparency = new byte[0];
            MemoryStream compressed = new MemoryStream();
            for (int p = 8; p + 12 <= png.Length; )
            {
                int length = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(p));
                string type = Encoding.ASCII.GetString(png, p + 4, 4);
                int at = p + 8;
                if (length < 0 || at + length > png.Length)
                {
                    throw new InvalidDataException("PNG chunk past the end");
                }
                if (type == "IHDR")
                {
                    width = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(at));
                    height = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(at + 4));
                    depth = png[at + 8];
                    colour = png[at + 9];
                    interlace = png[at + 12];
                }
                else if (type == "PLTE")
                {
                    palette = png.AsSpan(at, length).ToArray();
                }
                else if (type == "tRNS")
                {
                    transparency = png.AsSpan(at, length).ToArray();
                }
                else if (type == "IDAT")
                {
                    compressed.Write(png, at, length);
                }
                p = at + length + 4;
            }
            int channels = colour == 0 || colour == 3 ? 1 : colour == 2 ? 3 : colour == 4 ? 2 : colour == 6 ? 4 : 0;
            // Unity's PNG import also reads interlaced images, while this decoder rejects them
            // with InvalidDataException.
            if (channels == 0 || width <= 0 || height <= 0 || interlace != 0)
            {
                throw new InvalidDataException("PNG colour type " + colour + ", interlace " + interlace + " not read");
            }
            MemoryStream raw = new MemoryStream();
            compressed.Position = 0;
            using (ZLibStream inflater = new ZLibStream(compressed, CompressionMode.Decompress))
            {
                inflater.CopyTo(raw);
            }
            byte[] data = raw.ToArray();
            int stride = (width * channels * depth + 7) / 8;
            int step = Math.Max(1, channels * depth / 8);
            if (data.Length < (stride + 1) * height)
            {
                throw new InvalidDataException("PNG image data too short");
            }
            byte[] previous = new byte[stride], row = new byte[stride];
            Color32[] pixels = new Color32[width * height];
            byte[] v = new byte[4];
            for (int y = 0; y < height; y++)
            {
                int filter = data[y * (stride + 1)];
                Array.Copy(data, y * (stride + 1) + 1, row, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= step ? row[i - step] : 0, b = previous[i], c = i >= step ? previous[i - step] : 0;
                    int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
                    int predictor = filter == 0 ? 0 : filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2
                        : pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                    row[i] = (byte)(row[i] + predictor);
                }
                for (int x = 0; x < width; x++)
                {
                    for (int k = 0; k < channels; k++)
                    {
                        int index = x * channels + k;
                        if (depth >= 8)
                        {
                            v[k] = row[index * depth / 8];
                        }
                        else
                        {
                            int sample = (row[index * depth / 8] >> (8 - depth - index * depth % 8)) & ((1 << depth) - 1);
                            v[k] = (byte)(colour == 3 ? sample : sample * 255 / ((1 << depth) - 1));
                        }
                    }
                    Color32 pixel;
                    if (colour == 3)
                    {
                        int i = v[0] * 3;
                        pixel = i + 2 < palette.Length ? new Color32(palette[i], palette[i + 1], palette[i + 2], v[0] < transparency.Length ? transparency[v[0]] : (byte)255) : new Color32(0, 0, 0, 255);
                    }
                    else
                    {
                        pixel = channels <= 2 ? new Color32(v[0], v[0], v[0], channels == 2 ? v[1] : (byte)255) : new Color32(v[0], v[1], v[2], channels == 4 ? v[3] : (byte)255);
                    }
                    pixels[(height - 1 - y) * width + x] = pixel;
                }
                byte[] swap = previous;
                previous = row;
                row = swap;
            }
            return pixels;
        }
    }
}
