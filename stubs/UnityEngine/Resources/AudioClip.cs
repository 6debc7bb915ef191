// Stand-in for UnityEngine.AudioClip (Unity engine): a `.wav` or `.ogg` file's length (an empty
// file is a silent one-second clip); nothing is heard.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float m_Length;

        private AudioClip()
        {
        }

        /// <summary>Seconds.</summary>
        public float length => m_Length;

        internal static AudioClip FromFile(byte[] bytes, string extension)
        {
            AudioClip clip = new AudioClip();
            // The clip holds only its length, with no samples. Unity's AudioClip holds the decoded
            // audio data.
            clip.m_Length = bytes.Length == 0 ? 1f : extension == ".wav" ? WavLength(bytes) : OggLength(bytes);
            return clip;
        }

        /// <summary>The data chunk's size over the fmt chunk's bytes per second.</summary>
        static float WavLength(byte[] b)
        {
            if (b.Length < 12 || Tag(b, 0) != "RIFF" || Tag(b, 8) != "WAVE")
            {
                throw new InvalidDataException("not a RIFF WAVE file");
            }
            uint bytesPerSecond = 0;
            for (long p = 12; p + 8 <= b.Length; )
            {
                uint size = BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan((int)p + 4));
                if (Tag(b, (int)p) == "fmt " && p + 20 <= b.Length)
                {
                    bytesPerSecond = BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan((int)p + 16));
                }
                else if (Tag(b, (int)p) == "data" && bytesPerSecond > 0)
                {
                    return (float)Math.Min(size, b.Length - p - 8) / bytesPerSecond;
                }
                p += 8 + size + (size & 1);
            }
            throw new InvalidDataException("WAVE file without fmt and data chunks");
        }

        /// <summary>An Ogg Vorbis file: the last page's granule position over the sample rate.</summary>
        static float OggLength(byte[] b)
        {
            if (b.Length < 28 || Tag(b, 0) != "OggS")
            {
                throw new InvalidDataException("not an Ogg file");
            }
            int packet = 27 + b[26];
            if (b.Length < packet + 16 || b[packet] != 1 || Encoding.ASCII.GetString(b, packet + 1, 6) != "vorbis")
            {
                throw new InvalidDataException("not an Ogg Vorbis file");
            }
            uint rate = BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(packet + 12));
            for (int p = b.Length - 27; p >= 0; p--)
            {
                if (b[p] == 'O' && Tag(b, p) == "OggS")
                {
                    return (float)((double)BinaryPrimitives.ReadInt64LittleEndian(b.AsSpan(p + 6)) / rate);
                }
            }
            throw new InvalidDataException("Ogg file without pages");
        }

        static string Tag(byte[] b, int at)
        {
            return Encoding.ASCII.GetString(b, at, 4);
        }
    }
}
