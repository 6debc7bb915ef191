// Stand-in for the Unity project's tags and layers (Unity engine, ProjectSettings/TagManager.asset): read
// from ProjectSettings/TagManager.asset beside the program, JSON {"tags":[...],"layers":[...]} where a
// layer's index is its number. Without the file: layers 0 Default and 5 UI, the built-in tags.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    internal static class TagManager
    {
        static HashSet<string> s_tags;
        static string[] s_layers;

        internal static bool IsTag(string tag)
        {
            Load();
            return tag != null && s_tags.Contains(tag);
        }

        internal static int NameToLayer(string layerName)
        {
            Load();
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_layers, layerName);
        }

        static void Load()
        {
            if (s_layers != null)
            {
                return;
            }
            var tags = new HashSet<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
            var layers = new string[32];
            var path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
            if (File.Exists(path))
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(path));
                if (doc.RootElement.TryGetProperty("tags", out var t))
                {
                    foreach (var tag in t.EnumerateArray())
                    {
                        tags.Add(tag.GetString());
                    }
                }
                if (doc.RootElement.TryGetProperty("layers", out var l))
                {
                    int i = 0;
                    foreach (var layer in l.EnumerateArray())
                    {
                        if (i < 32 && layer.ValueKind == JsonValueKind.String && layer.GetString() != "")
                        {
                            layers[i] = layer.GetString();
                        }
                        i++;
                    }
                }
            }
            // Only Default and UI are built in here; Unity also has TransparentFX at 1, Ignore
            // Raycast at 2 and Water at 4, so NameToLayer gives -1 for those here unless the file
            // names them.
            layers[0] ??= "Default";
            layers[5] ??= "UI";
            s_tags = tags;
            s_layers = layers;
        }
    }
}
