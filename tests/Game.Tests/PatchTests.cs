// The resource patch at start with the loading view (J22); a downloaded bundle loaded, instantiated and released (J23).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Runs the whole start-up, including its resource patch against a local Server process, and
    /// inspects the downloaded bundle folder and the ResourceManager cache.
    /// </summary>
    public class PatchTests : EngineTest
    {
        /// <summary>
        /// The asset path is the key under which the effect bundle is instantiated and later
        /// removed from the cache.
        /// </summary>
        const string Effect = "Assets/BundleResources/Game/Effects/UI_Effect_Choose_Weapon.prefab";
        /// <summary>
        /// Downloaded .rim bundles land here under the persistent data path, laid out by the source
        /// asset folders.
        /// </summary>
        static string Bundles => Path.Combine(Application.persistentDataPath, "DownloadedBundles/Resources/Android");

        /// <summary>A copy of the patch server's files, for a test that changes them.</summary>
        static string CopyPatchFiles()
        {
            // Copying into a fresh data folder lets a test add, change and delete source assets
            // without touching the PatchFiles next to the test build.
            string dir = PlayerRun.NewDataFolder();
            string from = Path.Combine(AppContext.BaseDirectory, "PatchFiles");
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // The relative path keeps the layout, so a file at PatchFiles/Game/UI/A ends up at
                // dir/Game/UI/A.
                string to = Path.Combine(dir, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            return dir;
        }

        /// <summary>Starts the game and runs it to the main menu; returns the texts the loading view showed.</summary>
        string[] StartToMenu()
        {
            // Dispose and Boot restart the engine from scratch, so every call runs the start-up
            // patch again.
            Dispose();
            Boot();
            var shown = new List<string>();
            // The engine is stepped with a 2 ms real sleep for up to 20 s of wall time; each
            // loading label text is kept once, in first-seen order.
            for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 20; Thread.Sleep(2))
            {
                EngineLoop.Step();
                string screen = StandInPlayer.Screen();
                Match m = Regex.Match(screen, "LoadingView\\(Clone\\)/Label: label \"(.+)\"");
                if (m.Success && !shown.Contains(m.Groups[1].Value))
                {
                    shown.Add(m.Groups[1].Value);
                }
                // The HxtxBtn under the main view marks the menu as reached; then the collected
                // texts are returned.
                if (screen.Contains("MainView(Clone)/Center/HxtxBtn"))
                {
                    return shown.ToArray();
                }
            }
            throw new TimeoutException("no main menu");
        }

        /// <summary>The downloaded bundles and when each was written (other test runs may fetch from the server too).</summary>
        static Dictionary<string, DateTime> Downloaded() => Directory.GetFiles(Bundles, "*.rim", SearchOption.AllDirectories)
            .OrderBy(f => f, StringComparer.Ordinal).ToDictionary(f => Path.GetRelativePath(Bundles, f), File.GetLastWriteTimeUtc);

        [Fact]
        public void StartDownloadsChangedAndMissingBundlesShowingProgressAndDeletesStaleOnes()
        {
            string dir = CopyPatchFiles();
            using (new Server("--patch-dir", dir))
            {
                // One more source asset makes three bundles on the server, so the loading view
                // shows 0.0, 33.3 and 66.7 % before the three downloads.
                Directory.CreateDirectory(Path.Combine(dir, "Game/UI/Old.prefab"));
                File.WriteAllText(Path.Combine(dir, "Game/UI/Old.prefab/Old.prefab"), "Old\n");
                Assert.Equal(new[] { "0.0 %", "33.3 %", "66.7 %" }, StartToMenu());
                var first = Downloaded();
                string[] all = { "Game/Effects/UI_Effect_Choose_Weapon.prefab.rim", "Game/UI/Old.prefab.rim", "Shaders/ShaderList.prefab.rim" };
                // The keys are bundle paths relative to the bundle folder, sorted ordinally, one
                // per source asset.
                Assert.Equal(all, first.Keys);

                StartToMenu();
                // A second start with nothing changed rewrites no bundle: every write time is the
                // same.
                Assert.Equal(first, Downloaded());

                // With Old deleted and the effect changed, the next start removes the stale Old
                // bundle, downloads the effect again and leaves the shader bundle untouched.
                Directory.Delete(Path.Combine(dir, "Game/UI/Old.prefab"), true);
                File.AppendAllText(Path.Combine(dir, "Game/Effects/UI_Effect_Choose_Weapon.prefab/UI_Effect_Choose_Weapon.prefab"), "  Glow\n");
                StartToMenu();
                var third = Downloaded();
                Assert.Equal(new[] { all[0], all[2] }, third.Keys);
                Assert.NotEqual(first[all[0]], third[all[0]]);
                Assert.Equal(first[all[2]], third[all[2]]);
            }
            // With no patch server the start still reaches the menu and keeps what it has.
            StartToMenu();
            Assert.Equal(2, Downloaded().Count);
        }

        [Fact]
        public void DownloadedBundleIsInstantiatedWithItsDependencyCountedAndReleased()
        {
            ResourceManager resources;
            using (new Server())
            {
                StartToMenu();
                resources = MonoSingleton<ResourceManager>.Instance;
                Run("wait 0.1");
            }
            // After start-up only the shader bundle is cached; its ShaderList prefab names two
            // shaders, and nothing holds the bundle yet.
            DataAssetBundle shaders = resources.CacheResources.Single();
            var list = ((GameObject)resources.LoadFromCache("Assets/BundleResources/Shaders/ShaderList.prefab", "ShaderList")).GetComponent<ShaderList>().list;
            Assert.Equal(new[] { "Unlit", "Particle" }, list.Select(s => s.name));
            Assert.True(shaders.bAllReleased);

            string loaded = null;
            // The effect bundle is loaded asynchronously and the callback gets its id; loading it
            // takes a hold on the shader bundle as a dependency.
            resources.PreRequestLoadBundle(FileIdType.Effects, "UI_Effect_Choose_Weapon", (id, name, res) => loaded = id);
            Run("wait 0.1");
            Assert.EndsWith("Game/Effects/UI_Effect_Choose_Weapon.prefab.rim", loaded);
            Assert.False(shaders.bAllReleased);

            // The instance holds the effect bundle; releasing a name it never loaded changes
            // nothing, and destroying the instance releases it after a short wait.
            GameObject go = resources.InstantiateBundleResource(Effect, "UI_Effect_Choose_Weapon.prefab", Vector3.zero, Quaternion.identity);
            Assert.NotNull(go.transform.Find("Spark"));
            DataAssetBundle effect = resources.CacheResources.Single(b => b != shaders);
            Assert.False(effect.bAllReleased);
            effect.ReleaseResource("Missing.prefab");
            UnityEngine.Object.Destroy(go);
            Run("wait 0.1");
            Assert.True(effect.bAllReleased);

            // Removing the effect bundle leaves it no longer loadable from the cache, while the
            // shader bundle stays.
            resources.RemoveResource(Effect);
            Assert.Null(resources.LoadFromCache(Effect, "UI_Effect_Choose_Weapon"));
            Assert.NotNull(resources.LoadFromCache("Assets/BundleResources/Shaders/ShaderList.prefab", "ShaderList"));
        }

        [Fact]
        public void EveryCallerOfABundleIsAnswered_AndAFailedLoadCanBeAskedForAgain()
        {
            string dir = CopyPatchFiles();
            // A bundle without the asset of its name.
            Directory.CreateDirectory(Path.Combine(dir, "Game/Effects/Odd.prefab"));
            File.WriteAllText(Path.Combine(dir, "Game/Effects/Odd.prefab/Other.prefab"), "Other\n");
            ResourceManager resources;
            using (new Server("--patch-dir", dir))
            {
                StartToMenu();
                resources = MonoSingleton<ResourceManager>.Instance;
            }
            var answers = new List<string>();
            // Each answer is the caller's tag and the loaded resource's name; a null resource adds
            // nothing after the space, so a failure reads "missing ".
            ResourceLoadedDelegate Answer(string caller) => (id, name, res) => answers.Add(caller + " " + res?.name);
            // Two callers ask for the same bundle in one frame.
            resources.PreRequestLoadBundle(FileIdType.Effects, "UI_Effect_Choose_Weapon", Answer("first"));
            // Both requests for the same bundle in one frame are answered, in request order, with
            // the same resource.
            resources.PreRequestLoadBundle(FileIdType.Effects, "UI_Effect_Choose_Weapon", Answer("second"));
            // Asking twice shows that a failed load, whether of a missing bundle or of a missing
            // asset, is answered again rather than dropped.
            for (int i = 0; i < 2; i++)
            {
                resources.PreRequestLoadBundle(FileIdType.Effects, "Missing", Answer("missing"));
                resources.PreRequestLoadBundle(FileIdType.Effects, "Odd", Answer("odd"));
                Run("wait 0.1");
            }
            Assert.Equal(new[] { "first UI_Effect_Choose_Weapon", "second UI_Effect_Choose_Weapon", "missing ", "odd ", "missing ", "odd " }, answers);
        }
    }
}
