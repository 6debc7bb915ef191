// Stand-in for Unity's prefab import (Unity engine): builds the asset GameObjects of a `.prefab`
// file in the stand-in line format of DESIGN.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// One GameObject a line, two spaces of indent a level, the first line the root:
    /// <c>Name | Component field=value ... | @tag=T @layer=L @inactive</c>.
    /// Runs inside Object.BuildingAssets(), so the objects are assets.
    /// </summary>
    internal static class PrefabParser
    {
        sealed class Line
        {
            public GameObject go;
            public string[] parts;
            public int number;
        }

        /// <summary>
        /// Unity's .prefab files are YAML documents of serialized objects linked by fileID and
        /// GUID. This parser instead reads the indented line format. It names other objects of the
        /// prefab by their path from the root (&amp;path) and assets by their Resources path
        /// (res:path).
        /// </summary>
        public static GameObject Parse(string text, string file, AssetLoader loader)
        {
            List<Line> lines = new List<Line>();
            List<GameObject> open = new List<GameObject>();
            string[] rows = text.Replace("\r", string.Empty).Split('\n');
            for (int i = 0; i < rows.Length; i++)
            {
                string body = rows[i].TrimStart(' ');
                if (body.Trim().Length == 0 || body.StartsWith("#"))
                {
                    continue;
                }
                int indent = rows[i].Length - body.Length;
                int level = indent / 2;
                if (indent % 2 != 0 || level > open.Count || (level == 0 && open.Count > 0) || body[0] == '\t')
                {
                    throw Error(file, i, "bad indent (two spaces a level, one root)");
                }
                int bar = body.IndexOf('|');
                GameObject go = new GameObject((bar < 0 ? body : body.Substring(0, bar)).Trim());
                open.RemoveRange(level, open.Count - level);
                if (level > 0)
                {
                    go.transform.SetParent(open[level - 1].transform, false);
                }
                open.Add(go);
                string[] parts = bar < 0 ? new string[0] : Split(body.Substring(bar + 1), c => c == '|').ToArray();
                lines.Add(new Line { go = go, parts = parts, number = i });
            }
            if (lines.Count == 0)
            {
                throw Error(file, 0, "no objects");
            }
            GameObject root = lines[0].go;
            loader.Register(file, root);

            // Components first, so that references can name any of them; then the fields. A part reuses
            // a component of its type that the object already has (its Transform, or one added for a
            // [RequireComponent]) unless an earlier part of the line took that one.
            List<(Component component, string[] tokens, int number)> built = new List<(Component, string[], int)>();
            foreach (Line line in lines)
            {
                List<Component> taken = new List<Component>();
                foreach (string part in line.parts)
                {
                    string[] tokens = Split(part, char.IsWhiteSpace).Where(t => t.Length > 0).ToArray();
                    if (tokens.Length == 0)
                    {
                        continue;
                    }
                    if (tokens[0].StartsWith("@"))
                    {
                        SetFlags(line, tokens, file);
                        continue;
                    }
                    Type type = TypeFinder.Find(tokens[0], typeof(Component));
                    if (type == null)
                    {
                        throw Error(file, line.number, "no component type " + tokens[0]);
                    }
                    Component component = line.go.GetComponent(type);
                    if (component == null || taken.Contains(component))
                    {
                        component = line.go.AddComponent(type);
                    }
                    taken.Add(component);
                    built.Add((component, tokens, line.number));
                }
            }
            foreach ((Component component, string[] tokens, int number) in built)
            {
                foreach (string token in tokens.Skip(1))
                {
                    int eq = token.IndexOf('=');
                    try
                    {
                        if (eq <= 0)
                        {
                            throw new FormatException("expected field=value, got " + token);
                        }
                        SetMember(component, token.Substring(0, eq), token.Substring(eq + 1), root, loader);
                    }
                    catch (Exception e) when (!(e is InvalidDataException))
                    {
                        throw Error(file, number, component.GetType().Name + "." + token + ": " + e.Message);
                    }
                }
            }
            return root;
        }

        static void SetFlags(Line line, string[] tokens, string file)
        {
            foreach (string token in tokens)
            {
                int eq = token.IndexOf('=');
                string key = eq < 0 ? token : token.Substring(0, eq);
                string value = eq < 0 ? null : Unquote(token.Substring(eq + 1));
                if (key == "@inactive" && value == null)
                {
                    line.go.SetActive(false);
                }
                else if (key == "@tag" && value != null)
                {
                    line.go.tag = value;
                }
                else if (key == "@layer" && value != null)
                {
                    int layer;
                    if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out layer))
                    {
                        layer = LayerMask.NameToLayer(value);
                    }
                    if (layer < 0 || layer > 31)
                    {
                        throw Error(file, line.number, "no layer " + value);
                    }
                    line.go.layer = layer;
                }
                else
                {
                    throw Error(file, line.number, "unknown flag " + token);
                }
            }
        }

        /// <summary>A serialized field (public or [SerializeField]) or else a public settable property.</summary>
        static void SetMember(object target, string name, string value, GameObject root, AssetLoader loader)
        {
            FieldInfo field = Cloner.SerializedFields(target.GetType()).FirstOrDefault(f => f.Name == name);
            PropertyInfo property = target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(p => p.Name == name && p.SetMethod != null && p.SetMethod.IsPublic);
            if (field != null)
            {
                field.SetValue(target, Convert(value, field.FieldType, root, loader));
            }
            else if (property != null)
            {
                // Unity's serializer fills only serialized fields and never calls property
                // setters. This stub also sets a public settable property when no serialized field
                // has the name.
                property.SetValue(target, Convert(value, property.PropertyType, root, loader));
            }
            else
            {
                throw new MissingMemberException("no serialized field or settable property " + name);
            }
        }

        static object Convert(string value, Type type, GameObject root, AssetLoader loader)
        {
            if (value == "null" && !type.IsValueType)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return Unquote(value);
            }
            if (value.StartsWith("&"))
            {
                return Reference(Unquote(value.Substring(1)), type, root);
            }
            if (value.StartsWith("res:"))
            {
                string path = Unquote(value.Substring(4));
                Object asset = loader.Load(path, type) ?? (loader != Resources.Loader ? Resources.Load(path, type) : null);
                if (asset == null)
                {
                    throw new FileNotFoundException("no " + type.Name + " resource " + path);
                }
                return asset;
            }
            Type element = Cloner.ItemType(type);
            if (element != null)
            {
                if (!value.StartsWith("[") || !value.EndsWith("]"))
                {
                    throw new FormatException("expected [a, b] for " + type.Name);
                }
                return Cloner.NewList(type, Items(value).Select(v => Convert(v, element, root, loader)).ToList());
            }
            if (value.StartsWith("{"))
            {
                return JsonUtility.FromJson(value, type);
            }
            if (value.StartsWith("("))
            {
                string[] numbers = Items(value).ToArray();
                ConstructorInfo ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == numbers.Length && c.GetParameters().All(p => p.ParameterType.IsPrimitive));
                if (ctor == null)
                {
                    throw new FormatException(type.Name + " has no constructor of " + numbers.Length + " numbers");
                }
                ParameterInfo[] parameters = ctor.GetParameters();
                return ctor.Invoke(numbers.Select((n, i) => System.Convert.ChangeType(n, parameters[i].ParameterType, CultureInfo.InvariantCulture)).ToArray());
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            return System.Convert.ChangeType(Unquote(value), type, CultureInfo.InvariantCulture);
        }

        /// <summary>An object of the prefab by its path from the root (empty: the root), as the type asks.</summary>
        static object Reference(string path, Type type, GameObject root)
        {
            Transform found = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (found == null)
            {
                throw new ArgumentException("no object " + path + " in the prefab");
            }
            if (type == typeof(GameObject))
            {
                return found.gameObject;
            }
            if (type.IsInstanceOfType(found))
            {
                return found;
            }
            Component component = found.GetComponent(type);
            if (component == null)
            {
                throw new ArgumentException("no " + type.Name + " on " + path);
            }
            return component;
        }

        /// <summary>The comma-separated items inside ( ) or [ ].</summary>
        static IEnumerable<string> Items(string value)
        {
            string inner = value.Substring(1, value.Length - 2);
            return inner.Trim().Length == 0 ? new string[0] : Split(inner, c => c == ',').Select(s => s.Trim());
        }

        static string Unquote(string value)
        {
            return value.StartsWith("\"") ? JsonSerializer.Deserialize<string>(value) : value;
        }

        /// <summary>Splits at separators outside "quotes" and outside ( ) [ ] { }.</summary>
        internal static List<string> Split(string text, Func<char, bool> separator)
        {
            List<string> parts = new List<string>();
            int depth = 0;
            int start = 0;
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '\\')
                    {
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == '(' || c == '[' || c == '{')
                {
                    depth++;
                }
                else if (c == ')' || c == ']' || c == '}')
                {
                    depth--;
                }
                else if (depth == 0 && separator(c))
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }

        static InvalidDataException Error(string file, int line, string message)
        {
            return new InvalidDataException(file + ":" + (line + 1) + ": " + message);
        }
    }
}
