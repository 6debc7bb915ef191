// Stand-in for SimpleJSON (JSON plugin): JSON objects of named nodes, written out as JSON text by
// ToString, on System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        private static readonly JsonWriterOptions s_Options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static implicit operator JSONNode(string value)
        {
            return new JSONData(value);
        }

        internal abstract void Write(Utf8JsonWriter writer);

        /// <summary>The node as JSON text.</summary>
        public override string ToString()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, s_Options))
                {
                    Write(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }

    /// <summary>A value; written as a JSON string (null as JSON null).</summary>
    public class JSONData : JSONNode
    {
        private readonly string m_Value;

        public JSONData(string value)
        {
            m_Value = value;
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            if (m_Value == null)
            {
                writer.WriteNullValue();
            }
            else
            {
                writer.WriteStringValue(m_Value);
            }
        }
    }

    /// <summary>A JSON object; members keep the order they were added in.</summary>
    public class JSONClass : JSONNode
    {
        private readonly OrderedDictionary<string, JSONNode> m_Members = new OrderedDictionary<string, JSONNode>();

        /// <summary>Adds the member, replacing one of the same name.</summary>
        public void Add(string key, JSONNode item)
        {
            m_Members[key] = item;
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> member in m_Members)
            {
                writer.WritePropertyName(member.Key);
                if (member.Value == null)
                {
                    writer.WriteNullValue();
                }
                else
                {
                    member.Value.Write(writer);
                }
            }
            writer.WriteEndObject();
        }
    }
}
