/*
 * Main menu that starts one of several games from its buttons and opens the settings, help, exit
 * and language screens. A game button stores the chosen GameType and then either enters the game
 * directly or, when the gun's switch flag is set, first opens an activation view whose success
 * reopens this menu. Opening the view starts the menu music and registers a gun key listener, and
 * closing it unregisters that listener. The first opening while GameConfig.OpenLangView is false
 * also shows the language picker.
 */
using UnityEngine;

/// <summary>
/// 游戏主界面
/// </summary>
public class MainView : BaseView
{
    private GameObject HxtxBtn;
    private GameObject SswgBtn;
    private GameObject JszdBtn;
    private GameObject TankBtn;

    private GameObject ConfigBtn;
    private GameObject HelpBtn;
    private GameObject ExitBtn;
    /// <summary>
    /// Set by the click handler just before EnterGameHandler, and read by EnterGame to choose the
    /// scene.
    /// </summary>
    private GameType currGameType;


    protected override void Init()
    {
        CreateUi(GetType().Name);
        HxtxBtn = UiTransform.Find("Center/HxtxBtn").gameObject;
        SswgBtn = UiTransform.Find("Center/SswgBtn").gameObject;
        JszdBtn = UiTransform.Find("Center/JszdBtn").gameObject;
        TankBtn = UiTransform.Find("Center/TankBtn").gameObject;
        ConfigBtn = UiTransform.Find("BottomLeft/ConfigBtn").gameObject;
        HelpBtn = UiTransform.Find("TopRight/HelpBtn").gameObject;
        ExitBtn = UiTransform.Find("TopLeft/ExitBtn").gameObject;
        SetIDS();
    }

    private void EnterGameHandler()
    {
        if (ArGunImpl.Instance.SwitchFlag)
        {
            // The game is not entered on this path; OnScanCDKResult only reopens the main view on
            // success.
            ArGunImpl.Instance.OpenActiveView(OnScanCDKResult);
        }
        else
        {
            EnterGame();
        }
    }

    public override void OpenView()
    {
        // Both background music and sound effects follow the single OpenSFX setting.
        SoundManager.Instance.bTurnOnBGM = GameConfig.OpenSFX;
        SoundManager.Instance.bTurnOnSoundEffect = GameConfig.OpenSFX;
        SoundManager.Instance.OnPlayBGMFadeIn("killerBg", 1, true);
        if (ArGunImpl.Instance)
            ArGunImpl.Instance.ListenCallBack(null, OnGunKeyPressHandler);
        // The flag is set before opening, so the language picker is shown only on an opening while
        // the flag is still false.
        if (!GameConfig.OpenLangView)
        {
            GameConfig.OpenLangView = true;
            Singleton<ViewManager>.Instance.OpenView(ViewType.LangView, false, true);
        }
        base.OpenView();
    }

    private void OnScanCDKResult(bool obj)
    {
        if (obj)
        {
            //激活成功
            Singleton<ViewManager>.Instance.OpenView(ViewType.MainView, true, true);
        }
    }


    private void EnterGame()
    {
        if (currGameType == GameType.Huoxiantuxi)//火线突袭
        {
            MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.ShotScene, ViewType.ShotView);
        }
        else if (currGameType == GameType.Shangshiweigong)//上尸围攻
        {
            MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.ZombieScene, ViewType.ZombieView);
        }
        else if (currGameType == GameType.Fieldrunners)//机战争夺
        {
            MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.Fieldrunners, ViewType.FieldrunnersView);
        }
        else if (currGameType == GameType.Tank)//坦克
        {
            MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.TankScene, ViewType.TankView);
        }
        // The menu closes after the scene change request, and also closes when currGameType
        // matches none of the branches.
        CloseView();
    }

    protected override void SetIDS()
    {
        SetUIIDS("Center/HxtxBtn/Label", 78);
        SetUIIDS("Center/SswgBtn/Label", 79);
        SetUIIDS("Center/TankBtn/Label", 142);
        // Only these labels are driven by text ids; the config, help and exit buttons get no label
        // here.
        SetUIIDS("Center/TankBtn/Label1", 159);
        SetUIIDS("Center/JszdBtn/Label", 143);
    }

    /// <summary>
    /// Called by the language picker after a new language is confirmed.
    /// </summary>
    public void UpdateLang()
    {
        SetIDS();
    }

    public override void CloseView(bool dispose = true)
    {
        if (ArGunImpl.Instance)
            ArGunImpl.Instance.ReleaseCallBack(null, OnGunKeyPressHandler);
        base.CloseView(dispose);
    }


    protected virtual void OnGunKeyPressHandler(KeyPressStruct keyPressStruct)
    {
        if (keyPressStruct.PressFalg)
        {
            // Only a press of Key1 plays the UI sound.
            if (keyPressStruct.KeyValue == GunBoardKey.Key1)
            {
                SoundManager.Instance.PlayAudioEffect("Sound_ui_016");
            }
        }
        else
        {
            if (keyPressStruct.KeyValue == GunBoardKey.Key1)
            {
               
            }
        }
    }

    protected override void OnClickHandler(GameObject go)
    {
        base.OnClickHandler(go);
        if (go == HxtxBtn)
        {
            currGameType = GameType.Huoxiantuxi;
            EnterGameHandler();
        }
        else if (go == SswgBtn)
        {
            currGameType = GameType.Shangshiweigong;
            EnterGameHandler();
        }
        else if (go == JszdBtn)
        {
            // This button and any other unlisted object only show the popup with text 75 and enter
            // no game.
            Singleton<ViewManager>.Instance.PopupView(MultiLangHelper.GetUIInfo(75), stackingPopup: false);
        }
        else if (go == TankBtn)
        {
            currGameType = GameType.Tank;
            EnterGameHandler();
        }
        else if (go == ConfigBtn)
        {
            Singleton<ViewManager>.Instance.OpenView(ViewType.ConfigView, false, true);
        }
        else if (go == HelpBtn)
        {
            Singleton<ViewManager>.Instance.OpenView(ViewType.HelpView, false, true);
        }
        else if (go == ExitBtn)
        {
            Singleton<ViewManager>.Instance.OpenView(ViewType.ExitView, false, true);
        }
        else
        {
            Singleton<ViewManager>.Instance.PopupView(MultiLangHelper.GetUIInfo(75), stackingPopup: false);
        }
    }
}
