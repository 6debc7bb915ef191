using UnityEngine;

/// <summary>
/// The app's object: starts the game (config tables, the saved language, the sound object, the gun
/// layer, the main scene) and answers the language the NGUI views and the gun screens show, their font
/// and whether the device has a gyroscope.
/// </summary>
public class AppManager : MonoSingleton<AppManager>, IDSImpl
{
    [SerializeField]
    private Font m_Font;

    public bool DeviceSupportsGyroscope = true;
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
        IDS = (IDS)PlayerPrefs.GetInt("IDS", (int)IDS.CN);
        DontDestroyOnLoad(Instantiate(Resources.Load<GameObject>("SoundManager")));
        ArGunImpl.CreateArGunImpl(AppKey, Version, this);
        MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.MainScene, ViewType.MainView);
        ArGunImpl.Instance.StartArGun();
    }
}
