// Stand-in for UnityEngine.Resources (Unity engine): loads assets from the Resources folder
// (AppContext.BaseDirectory/Assets/Resources) in the stand-in formats of DESIGN.md.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly AssetLoader Loader = new AssetLoader(ReadFile);

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Loader.Load(path, systemTypeInstance);
        }

        /// <summary>Drops the asset from the cache: the next Load reads its file again.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            Loader.Forget(assetToUnload);
        }

        /// <summary>Loaded assets that nothing references any more are dropped from the cache.</summary>
        public static void UnloadUnusedAssets()
        {
            Loader.ForgetUnused();
        }

        static byte[] ReadFile(string relativePath)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", relativePath);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }
    }
}
