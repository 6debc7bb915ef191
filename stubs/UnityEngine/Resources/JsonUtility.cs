// Stand-in for UnityEngine.JsonUtility (Unity engine), on System.Text.Json with Unity's rules:
// serialized fields only (public or [SerializeField], not [NonSerialized]), no properties, no
// dictionaries; fields of declared types; enums as numbers; byte[] as a number array.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(buffer, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                WriteFields(writer, obj, obj.GetType(), 0);
            }
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        internal static object FromJson(string json, Type type)
        {
            using (JsonDocument document = Parse(json))
            {
                // Any type with a constructor is created here, engine Object types included.
                // Unity's JsonUtility.FromJson refuses MonoBehaviour and ScriptableObject types
                // with an ArgumentException.
                object target = Activator.CreateInstance(type, true);
                ReadFields(document.RootElement, target, 0);
                return target;
            }
        }

        /// <summary>
        /// A `.asset` file: the type asked for, or the one its top-level "$type" names (which must
        /// be of the type asked for); a ScriptableObject, Material or Shader. Null if none fits.
        /// </summary>
        internal static Object ReadAsset(string json, Type type)
        {
            // A `.asset` file is read as JSON here, with its type named by a top-level "$type"
            // property. Unity's own `.asset` files are serialized YAML or binary data.
            using (JsonDocument document = Parse(json))
            {
                JsonElement named;
                if (document.RootElement.TryGetProperty("$type", out named))
                {
                    Type found = TypeFinder.Find(named.GetString(), typeof(Object));
                    if (found == null)
                    {
                        throw new TypeLoadException("no type " + named.GetString());
                    }
                    if (!type.IsAssignableFrom(found))
                    {
                        return null;
                    }
                    type = found;
                }
                if (!(typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Material) || type == typeof(Shader)))
                {
                    return null;
                }
                if (type.IsAbstract || type == typeof(ScriptableObject))
                {
                    throw new FormatException("the asset names no type (\"$type\") and was loaded as " + type.Name);
                }
                Object asset = (Object)Activator.CreateInstance(type, true);
                ReadFields(document.RootElement, asset, 0);
                return asset;
            }
        }

        static JsonDocument Parse(string json)
        {
            try
            {
                return JsonDocument.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        /// <summary>The serialized fields (Instantiate's rule) that are not engine Objects, base classes first.</summary>
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            // Fields that hold engine Objects, or lists of them, are left out of both writing and
            // reading. Unity's JsonUtility writes such references as instance IDs.
            return Cloner.SerializedFields(type)
                .Where(f => !typeof(Object).IsAssignableFrom(Cloner.ItemType(f.FieldType) ?? f.FieldType))
                .OrderBy(f => Depth(f.DeclaringType));
        }

        static int Depth(Type type)
        {
            return type == null ? 0 : 1 + Depth(type.BaseType);
        }

        static void WriteFields(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            writer.WriteStartObject();
            foreach (FieldInfo field in Fields(type))
            {
                writer.WritePropertyName(field.Name);
                Write(writer, field.GetValue(value), field.FieldType, depth + 1);
            }
            writer.WriteEndObject();
        }

        static void Write(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            Type element = Cloner.ItemType(type);
            if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? string.Empty);
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(float))
            {
                writer.WriteNumberValue((float)value);
            }
            else if (type == typeof(double))
            {
                writer.WriteNumberValue((double)value);
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                writer.WriteRawValue(System.Convert.ToDecimal(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            else if (element != null)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value ?? new object[0])
                {
                    Write(writer, item, element, depth + 1);
                }
                writer.WriteEndArray();
            }
            else if (depth <= MaxDepth)
            {
                WriteFields(writer, value ?? Activator.CreateInstance(type, true), type, depth);
            }
            else
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
        }

        static void ReadFields(JsonElement json, object target, int depth)
        {
            if (json.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                JsonElement value;
                if (json.TryGetProperty(field.Name, out value))
                {
                    field.SetValue(target, Read(value, field.FieldType, field.GetValue(target), depth + 1));
                }
            }
        }

        /// <summary>A value of the type from JSON; a value of another kind leaves the old one.</summary>
        static object Read(JsonElement json, Type type, object old, int depth)
        {
            Type element = Cloner.ItemType(type);
            switch (json.ValueKind)
            {
                case JsonValueKind.String:
                    if (type == typeof(string))
                    {
                        return json.GetString();
                    }
                    return type.IsEnum ? Enum.Parse(type, json.GetString()) : old;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return type == typeof(bool) ? json.GetBoolean() : old;
                case JsonValueKind.Number:
                    if (type.IsEnum)
                    {
                        return Enum.ToObject(type, json.GetInt64());
                    }
                    if (type == typeof(float) || type == typeof(double))
                    {
                        return System.Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
                    }
                    return type.IsPrimitive && type != typeof(bool) ? System.Convert.ChangeType(json.GetDecimal(), type, CultureInfo.InvariantCulture) : old;
                case JsonValueKind.Array:
                    if (element == null)
                    {
                        return old;
                    }
                    return Cloner.NewList(type, json.EnumerateArray().Select(e => Read(e, element, Default(element), depth + 1)).ToList());
                case JsonValueKind.Object:
                    if (element != null || type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                        || !Cloner.IsSerializable(type) || depth > MaxDepth)
                    {
                        return old;
                    }
                    object target = old ?? Activator.CreateInstance(type, true);
                    ReadFields(json, target, depth);
                    return target;
                default:
                    return old;
            }
        }

        static object Default(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
