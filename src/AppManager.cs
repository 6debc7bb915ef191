using UnityEngine;

/// <summary>
/// The app's object: starts the game (config tables, the saved language, the sound object, the gun
/// layer, the loading scene with the resource patch, the main scene) and answers the language the
/// NGUI views and the gun screens show, their font and whether the device has a gyroscope, as the gun
/// layer measured it.
/// </summary>
public class AppManager : MonoSingleton<AppManager>, IDSImpl
{
    [SerializeField]
    private Font m_Font;

    public bool DeviceSupportsGyroscope
    {
        get { return ArGunImpl.Instance.DeviceSupportsGyroscope; }
    }

    public string AppKey = "ArGunGame";
    public int Version = 100;

    public IDS IDS { get; set; }

    public Font GetFont()
    {
        return m_Font;
    }

    public int GetIDS()
    {
        return (int)IDS;
    }

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        MonoSingleton<ConfigManager>.Instance.LoadConfigDataFromAssetBundle();
        DontDestroyOnLoad(MonoSingleton<ConfigManager>.Instance.gameObject);
        DontDestroyOnLoad(MonoSingleton<ResourceManager>.Instance.gameObject);
        IDS = (IDS)PlayerPrefs.GetInt("IDS", (int)IDS.CN);
        DontDestroyOnLoad(Instantiate(Resources.Load<GameObject>("SoundManager")));
        ArGunImpl.CreateArGunImpl(AppKey, Version, this);
        // The loading scene shows the patch progress; the main scene follows once the patch is done or fails.
        MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.LoadingScene, ViewType.LoadingView);
        MonoSingleton<PatchManager>.Instance.RequestServerAddress();
        MonoSingleton<PatchManager>.Instance.StartUpdate(count => ShowProgress(0),
            (fileId, index, total) => ShowProgress((float)index / total), () =>
        {
            MonoSingleton<ResourceManager>.Instance.PrepareGlobalResources(delegate { });
            MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.MainScene, ViewType.MainView);
        });
        ArGunImpl.Instance.StartArGun();
    }

    private static void ShowProgress(float progress)
    {
        LoadingView view = Singleton<ViewManager>.Instance.GetView(ViewType.LoadingView) as LoadingView;
        if (view != null)
        {
            view.Update(progress);
        }
    }
}
