// Stand-in for UnityEngine.SceneManagement (Unity engine): loading a scene ends the scene objects (every
// root object not kept by DontDestroyOnLoad is destroyed at the end of the frame). What a scene holds
// ships as a scene prefab that the game instantiates itself.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The current scene's roots are destroyed at the end of this frame; objects made after
        /// this call belong to the new scene.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var go in GameObject.s_all.ToArray())
            {
                if (go.transform.m_parent is null && !go.m_keepOnLoad && !go.m_destroyed && !go.isAsset)
                {
                    Object.Destroy(go);
                }
            }
        }
    }
}
