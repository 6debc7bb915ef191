// Stand-in for SimpleJSON (JSON plugin): JSON objects of named nodes, written out as JSON text by
// ToString and read back by JSON.Parse, on System.Text.Json.
using System;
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

        /// <summary>The text of a value node; "" for an object.</summary>
        public virtual string Value
        {
            get { return ""; }
        }

        /// <summary>The member of an object node with that name, or null.</summary>
        public virtual JSONNode this[string key]
        {
            get { return null; }
        }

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

        public override string Value
        {
            get { return m_Value; }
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

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                m_Members.TryGetValue(key, out node);
                return node;
            }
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

    public static class JSON
    {
        /// <summary>
        /// Reads JSON text: objects become JSONClass, values JSONData (numbers and true/false as
        /// their text). Arrays are not used by the game and are refused.
        /// </summary>
        public static JSONNode Parse(string text)
        {
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                return Read(doc.RootElement);
            }
        }

        private static JSONNode Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass obj = new JSONClass();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj.Add(property.Name, Read(property.Value));
                    }
                    return obj;
                case JsonValueKind.String:
                    return new JSONData(element.GetString());
                case JsonValueKind.Null:
                    return new JSONData(null);
                case JsonValueKind.Array:
                    throw new NotSupportedException("SimpleJSON stand-in: JSON arrays are not supported");
                default:
                    return new JSONData(element.GetRawText());
            }
        }
    }
}
