// Stand-in for UnityEngine.SceneManagement (Unity engine): loading a scene ends the scene objects (every
// root object not kept by DontDestroyOnLoad is destroyed at the end of the frame) and names the active
// scene. What a scene holds ships as a scene prefab that the game instantiates itself.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal string m_name;

        public string name => m_name ?? "";
    }

    public static class SceneManager
    {
        static string s_active = "";

        public static Scene GetActiveScene() => new Scene { m_name = s_active };

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>Single: the current scene's roots are destroyed at the end of this frame; objects made after
        /// this call belong to the new scene. Additive: nothing is destroyed.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Additive)
            {
                return;
            }
            foreach (var go in GameObject.s_all.ToArray())
            {
                if (go.transform.m_parent is null && !go.m_keepOnLoad && !go.m_destroyed && !go.isAsset)
                {
                    Object.Destroy(go);
                }
            }
            s_active = sceneName;
        }

        internal static void Reset() => s_active = "";
    }
}
