// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed key values kept in a JSON file,
// PlayerPrefs.json under Application.persistentDataPath; read lazily, written on each Set and on Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values => s_values ??= Load();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void Save() => Write();

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Each Set rewrites the whole file at once, unlike Unity, which keeps changes in
            // memory until Save or application quit.
            Write();
        }

        // The file: {"key": {"int": 1}, "key2": {"float": 0.5}, "key3": {"string": "text"}}.
        static Dictionary<string, object> Load()
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return values;
            }
            using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
            foreach (var entry in doc.RootElement.EnumerateObject())
            {
                foreach (var typed in entry.Value.EnumerateObject())
                {
                    values[entry.Name] = typed.Name == "int" ? typed.Value.GetInt32()
                        : typed.Name == "float" ? typed.Value.GetSingle()
                        : (object)typed.Value.GetString();
                }
            }
            return values;
        }

        static void Write()
        {
            var typed = new Dictionary<string, Dictionary<string, object>>();
            foreach (var pair in Values)
            {
                var kind = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                typed[pair.Key] = new Dictionary<string, object> { [kind] = pair.Value };
            }
            File.WriteAllText(FilePath, JsonSerializer.Serialize(typed));
        }

        internal static void Reset() => s_values = null;
    }
}
