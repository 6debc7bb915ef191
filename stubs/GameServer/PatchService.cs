// Stand-in for the game's patch file host (PatchManager's StrUpdateURL): version.xml, the bundle
// dependency list and the encrypted bundles, built from a folder of plain resource files; also the
// app package that the version check's verUrl names by default.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace GameServer
{
    /// <summary>
    /// Each folder under the patch folder whose name has an extension (e.g. <c>Shaders/ShaderList.prefab/</c>)
    /// is a bundle: a zip of its files, encrypted with the project's Crypt, served as
    /// <c>Resources/Android/&lt;folder path&gt;.rim</c>, the file id ResourceManager gives the asset
    /// <c>Assets/BundleResources/&lt;folder path&gt;</c>. <c>dependencies.txt</c> lists what a bundle depends on.
    /// </summary>
    internal sealed class PatchService
    {
        public const string Root = "/ralvevikPatch/";
        public const string UpdatePackage = "Update/app.apk";
        private const string kPlatformDir = "Resources/Android/";
        private const string kDependencies = "dependencies.txt";

        private readonly Options m_Options;
        private readonly Crypt m_Crypt = new Crypt();
        private readonly string m_CacheDir = Path.Combine(Path.GetTempPath(), "GameServer-bundles");
        private Dictionary<string, byte[]> m_Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public PatchService(Options options)
        {
            m_Options = options;
            if (!Directory.Exists(options.PatchDir))
            {
                throw new IOException("no patch folder " + options.PatchDir);
            }
            Build();
        }

        public int BundleCount { get; private set; }

        public Reply Handle(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath;
            if (!path.StartsWith(Root, StringComparison.OrdinalIgnoreCase))
            {
                return Reply.Error(404, "not under " + Root);
            }
            if (request.HttpMethod != "GET")
            {
                return Reply.Error(405, "files take GET");
            }
            string name = Uri.UnescapeDataString(path.Substring(Root.Length));
            if (name.Equals(kPlatformDir + "version.xml", StringComparison.OrdinalIgnoreCase))
            {
                // A patch check starts here: pick up changes made to the folder since the last one.
                Build();
            }
            byte[] body;
            if (!m_Files.TryGetValue(name, out body))
            {
                return Reply.Error(404, "no file " + name);
            }
            string type = name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? "text/xml; charset=utf-8" : "application/octet-stream";
            return new Reply { ContentType = type, Body = body, Note = body.Length + " bytes" };
        }

        /// <summary>Builds every served file from the patch folder and swaps them in at once.</summary>
        private void Build()
        {
            lock (m_Crypt)
            {
                Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
                List<string> bundles = new List<string>();
                FindBundles(m_Options.PatchDir, m_Options.PatchDir, bundles);
                XElement list = new XElement("FILELIST");
                long total = 0;
                foreach (string bundle in bundles)
                {
                    string id = kPlatformDir + bundle + ".rim";
                    byte[] bytes = Encrypted(Zip(Path.Combine(m_Options.PatchDir, bundle)));
                    files[id] = bytes;
                    total += bytes.Length;
                    // The hash as ResourceManager.GetFileHashingResult writes it: "0A-1B-...".
                    list.Add(new XElement("FILE", new XAttribute("NAMEID", id), new XAttribute("HASH", BitConverter.ToString(SHA1.HashData(bytes)))));
                }
                list.Add(new XElement("META", new XAttribute("TOTALSIZE", total)));
                files[kPlatformDir + "version.xml"] = Xml(new XElement("VERSION", list));
                files[kPlatformDir + "SharedBundleDependencyInfo.xml"] = Xml(new XElement("DEPENDENCYINFO", Dependencies(bundles)));
                files[UpdatePackage] = Package();
                m_Files = files;
                BundleCount = bundles.Count;
            }
        }

        private static void FindBundles(string root, string dir, List<string> bundles)
        {
            foreach (string sub in Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal))
            {
                if (Path.GetExtension(sub).Length > 1)
                {
                    bundles.Add(Path.GetRelativePath(root, sub).Replace('\\', '/'));
                }
                else
                {
                    FindBundles(root, sub, bundles);
                }
            }
        }

        /// <summary>dependencies.txt: "bundle: bundle, bundle" a line, folder paths; '#' starts a comment line.</summary>
        private XElement Dependencies(List<string> bundles)
        {
            Dictionary<string, List<string>> needs = bundles.ToDictionary(b => b, b => new List<string>());
            string file = Path.Combine(m_Options.PatchDir, kDependencies);
            string[] lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] parts = line.Split(':', 2);
                List<string> deps = parts.Length == 2 ? parts[1].Split(',').Select(d => d.Trim()).Where(d => d.Length > 0).ToList() : null;
                string unknown = deps == null ? "no ':'" : new[] { parts[0].Trim() }.Concat(deps).FirstOrDefault(b => !needs.ContainsKey(b));
                if (unknown != null)
                {
                    throw new FormatException(kDependencies + " line " + (i + 1) + ": " + (deps == null ? unknown : "no bundle " + unknown));
                }
                needs[parts[0].Trim()].AddRange(deps);
            }
            return new XElement("FILELIST", bundles.Select(b => new XElement("FILE", new XAttribute("NAMEID", kPlatformDir + b + ".rim"),
                needs[b].Distinct().Select(d => new XElement("DEPENDENCY", new XAttribute("NAMEID", kPlatformDir + d + ".rim"))))));
        }

        /// <summary>The same zip for the same files: entries in name order, with a fixed date.</summary>
        private static byte[] Zip(string dir)
        {
            MemoryStream stream = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    ZipArchiveEntry entry = zip.CreateEntry(Path.GetRelativePath(dir, file).Replace('\\', '/'), CompressionLevel.Optimal);
                    entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
                    using (Stream output = entry.Open())
                    {
                        output.Write(File.ReadAllBytes(file));
                    }
                }
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Crypt.Encrypt256 draws a new IV each time, so the encrypted bundle of a zip is kept in a cache
        /// folder: the same files keep the same SHA1 across server starts, as on a real patch host.
        /// </summary>
        private byte[] Encrypted(byte[] zip)
        {
            string cached = Path.Combine(m_CacheDir, Convert.ToHexString(SHA1.HashData(zip)) + ".rim");
            if (File.Exists(cached))
            {
                byte[] bytes = File.ReadAllBytes(cached);
                try
                {
                    if (bytes.Length > 16 && m_Crypt.Decrypt256(bytes).AsSpan().SequenceEqual(zip))
                    {
                        return bytes;
                    }
                }
                catch (CryptographicException)
                {
                }
            }
            byte[] encrypted = m_Crypt.Encrypt256(zip);
            try
            {
                Directory.CreateDirectory(m_CacheDir);
                string part = cached + "." + Environment.ProcessId;
                File.WriteAllBytes(part, encrypted);
                File.Move(part, cached, true);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Console.Error.WriteLine("[server] bundle cache not written: " + e.Message);
            }
            return encrypted;
        }

        /// <summary>The app package the update URL names by default: a zip that says its version.</summary>
        private byte[] Package()
        {
            MemoryStream stream = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("version.txt").Open()))
            {
                writer.Write(m_Options.LatestVersion);
            }
            return stream.ToArray();
        }

        private static byte[] Xml(XElement root)
        {
            return Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + root + "\n");
        }
    }
}
