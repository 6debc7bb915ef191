// Stand-in for UnityEngine.TextAsset, Font, Shader, Material and Sprite (Unity engine): assets that
// hold only their data here (text and bytes; a name; nothing is drawn).
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>A `.txt`, `.xml`, `.json` or `.bytes` file.</summary>
    public class TextAsset : Object
    {
        private byte[] m_Bytes = new byte[0];

        private TextAsset()
        {
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
        {
        }

        public byte[] bytes => (byte[])m_Bytes.Clone();

        public string text => Decode(m_Bytes);

        /// <summary>UTF-8 text, or the encoding its byte order mark names.</summary>
        internal static string Decode(byte[] bytes)
        {
            using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
            {
                return reader.ReadToEnd();
            }
        }
    }

    /// <summary>A `.ttf` file.</summary>
    public class Font : Object
    {
    }

    /// <summary>Loaded from a `.asset` file by a reference of this type.</summary>
    public class Shader : Object
    {
    }

    /// <summary>Loaded from a `.asset` file by a reference of this type.</summary>
    public class Material : Object
    {
    }

    /// <summary>A `.png` file loaded as a sprite, under the file's name.</summary>
    public class Sprite : Object
    {
        private Sprite()
        {
        }

        internal Sprite(Texture2D texture)
        {
            name = texture.name;
        }
    }
}
