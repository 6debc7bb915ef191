// Stand-in for Unity's asset import (Unity engine): turns resource files (from the Resources folder
// or an AssetBundle's zip) into assets, cached per file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    internal sealed class AssetLoader
    {
        /// <summary>The extensions a path without extension is tried with, in this order.</summary>
        static readonly string[] s_Extensions = { ".prefab", ".asset", ".txt", ".xml", ".json", ".bytes", ".wav", ".ogg", ".png", ".ttf" };

        readonly Func<string, byte[]> m_Read;
        readonly Dictionary<string, Object> m_Cache = new Dictionary<string, Object>();
        readonly Dictionary<string, WeakReference<Object>> m_Unused = new Dictionary<string, WeakReference<Object>>();

        /// <param name="read">File bytes by path with extension, or null when there is no such file.</param>
        public AssetLoader(Func<string, byte[]> read)
        {
            m_Read = read;
        }

        public IEnumerable<Object> Loaded => m_Cache.Values;

        /// <summary>The first file path + extension whose asset is of the type (null if none).</summary>
        public Object Load(string path, Type type)
        {
            foreach (string ext in s_Extensions)
            {
                Object asset = LoadFile(path + ext, type);
                if (asset != null)
                {
                    return asset;
                }
            }
            return null;
        }

        public Object LoadFile(string file, Type type)
        {
            type = type ?? typeof(Object);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Type natural = NaturalType(ext);
            Object asset;
            // Any `.png` asked for as a Sprite gives a sprite made from the whole texture here.
            // Unity's Resources gives a Sprite only for a texture imported as a sprite, and null
            // otherwise.
            if (ext == ".png" && type == typeof(Sprite))
            {
                if (!TryCached(file + "|Sprite", out asset))
                {
                    Texture2D texture = (Texture2D)LoadFile(file, typeof(Texture2D));
                    asset = texture == null ? null : m_Cache[file + "|Sprite"] = new Sprite(texture);
                }
                return asset;
            }
            bool component = ext == ".prefab" && typeof(Component).IsAssignableFrom(type);
            if (natural == null || !(type.IsAssignableFrom(natural) || component || ext == ".asset"))
            {
                return null;
            }
            if (!TryCached(file, out asset))
            {
                byte[] bytes = m_Read(file);
                if (bytes == null)
                {
                    return null;
                }
                try
                {
                    asset = Build(file, ext, bytes, type);
                }
                catch (Exception e)
                {
                    m_Cache.Remove(file);
                    throw e is InvalidDataException ? e : new InvalidDataException(file + ": " + e.Message, e);
                }
                if (asset == null)
                {
                    return null;
                }
                m_Cache[file] = asset;
            }
            if (component)
            {
                return ((GameObject)asset).GetComponent(type);
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>Called by the prefab parser once the objects exist, so that a prefab may refer to itself.</summary>
        public void Register(string file, Object asset)
        {
            m_Cache[file] = asset;
        }

        public void Forget(Object asset)
        {
            foreach (string file in m_Cache.Where(p => ReferenceEquals(p.Value, asset)).Select(p => p.Key).ToList())
            {
                m_Cache.Remove(file);
            }
        }

        public void ForgetUnused()
        {
            foreach (KeyValuePair<string, Object> entry in m_Cache)
            {
                m_Unused[entry.Key] = new WeakReference<Object>(entry.Value);
            }
            m_Cache.Clear();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            foreach (string file in m_Unused.Where(p => !p.Value.TryGetTarget(out _)).Select(p => p.Key).ToList())
            {
                m_Unused.Remove(file);
            }
        }

        bool TryCached(string file, out Object asset)
        {
            WeakReference<Object> weak;
            if (m_Cache.TryGetValue(file, out asset) && asset != null)
            {
                return true;
            }
            if (m_Unused.TryGetValue(file, out weak) && weak.TryGetTarget(out asset) && asset != null)
            {
                m_Unused.Remove(file);
                m_Cache[file] = asset;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any other extension gives null, so a file such as a `.jpg` or `.mp3` never loads here.
        /// Unity imports such files as textures and audio clips.
        /// </summary>
        static Type NaturalType(string ext)
        {
            switch (ext)
            {
                case ".prefab": return typeof(GameObject);
                case ".asset": return typeof(ScriptableObject);
                case ".txt": case ".xml": case ".json": case ".bytes": return typeof(TextAsset);
                case ".wav": case ".ogg": return typeof(AudioClip);
                case ".png": return typeof(Texture2D);
                case ".ttf": return typeof(Font);
                default: return null;
            }
        }

        Object Build(string file, string ext, byte[] bytes, Type type)
        {
            using (Object.BuildingAssets())
            {
                if (ext == ".prefab")
                {
                    return PrefabParser.Parse(TextAsset.Decode(bytes), file, this);
                }
                Object asset;
                switch (ext)
                {
                    case ".asset": asset = JsonUtility.ReadAsset(TextAsset.Decode(bytes), type); break;
                    case ".wav": case ".ogg": asset = AudioClip.FromFile(bytes, ext); break;
                    case ".png": asset = Texture2D.FromPng(bytes); break;
                    // The font file's bytes are not read: the Font is empty, unlike Unity's, which
                    // is built from the font data.
                    case ".ttf": asset = new Font(); break;
                    default: asset = new TextAsset(bytes); break;
                }
                if (asset != null)
                {
                    asset.name = Path.GetFileNameWithoutExtension(file);
                }
                return asset;
            }
        }
    }
}
