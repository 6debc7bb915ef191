using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Switches scenes: loads the scene, builds what it holds from its scene prefab and opens its view.
/// </summary>
public class GameSceneManager : MonoSingleton<GameSceneManager>
{
    protected override void Init()
    {
        // Kept across loads, so that a switch it starts finishes in the new scene.
        DontDestroyOnLoad(gameObject);
    }

    public void ChangeScene(SceneType sceneType, ViewType viewType)
    {
        StartCoroutine(ChangeSceneCor(sceneType, viewType));
    }

    private IEnumerator ChangeSceneCor(SceneType sceneType, ViewType viewType)
    {
        SceneManager.LoadScene(sceneType.ToString());
        // As in Unity, the load is complete by the next frame; the scene's objects are built after it.
        yield return null;
        MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ScenePrefab, sceneType.ToString());
        Singleton<ViewManager>.Instance.OpenView(viewType);
    }
}
