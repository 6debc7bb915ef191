// Stand-in for UnityEngine.AssetBundle (Unity engine): a zip of resource files in the stand-in
// formats; an asset is found by its path or file name, with or without extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private List<string> m_Files;
        private AssetLoader m_Loader;

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.Name.Length > 0))
                    {
                        using (Stream stream = entry.Open())
                        {
                            MemoryStream bytes = new MemoryStream();
                            stream.CopyTo(bytes);
                            files[entry.FullName.Replace('\\', '/')] = bytes.ToArray();
                        }
                    }
                }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to read data for the AssetBundle.");
                return null;
            }
            AssetBundle bundle = new AssetBundle();
            bundle.m_Files = files.Keys.ToList();
            bundle.m_Loader = new AssetLoader(file => files.TryGetValue(file, out byte[] b) ? b : null);
            return bundle;
        }

        /// <summary>
        /// The entry whose path or file name, each with or without extension, is the name (or whose
        /// path the name ends with after a '/'); letter case is ignored.
        /// </summary>
        public Object LoadAsset(string name)
        {
            string wanted = name.Replace('\\', '/');
            string file = m_Files.FirstOrDefault(f => Matches(f, wanted));
            return file == null ? null : Open().LoadFile(file, typeof(Object));
        }

        public Object[] LoadAllAssets()
        {
            return m_Files.Select(f => Open().LoadFile(f, typeof(Object))).Where(o => o != null).ToArray();
        }

        /// <summary>The bundle is gone; with true, the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in Open().Loaded.ToList())
                {
                    DestroyImmediate(asset, true);
                }
            }
            m_Loader = null;
            DestroyImmediate(this);
        }

        private AssetLoader Open()
        {
            if (m_Loader == null)
            {
                throw new InvalidOperationException("The AssetBundle has been unloaded.");
            }
            return m_Loader;
        }

        private static bool Matches(string file, string name)
        {
            string bare = Path.ChangeExtension(file, null);
            string fileName = Path.GetFileName(file);
            return new[] { file, bare, fileName, Path.GetFileNameWithoutExtension(file) }.Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
                || name.EndsWith("/" + file, StringComparison.OrdinalIgnoreCase) || name.EndsWith("/" + bare, StringComparison.OrdinalIgnoreCase);
        }
    }
}
