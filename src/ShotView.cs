/*
 * Runs the UI of a networked shooter in three panels: a lobby to host or discover rooms, an
 * in-game HUD, and a result panel. OpenView subscribes sixteen handlers to notification centers
 * for hits, kills, waves, ammo, aim shake, room discovery, and round start and end. CloseView
 * removes the same sixteen, so both lists must change together. OnResourceLoaded caches widgets by
 * path, and the handlers then use those fields. The isStart flag, set by OnStartGame and cleared
 * by OnEndGame, decides through SetText whether the HUD or the lobby shows. Score, health and
 * weapon state are read from ShotModel and ShotGame rather than kept here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ShotView : BaseView
{
    private GameObject BackBtn;
    private GameObject ExitBtn;
    private GameObject StartHost;
    private GameObject DiscoveryBtn;
    private GameObject ToLobbyBtn;
    private GameObject HuandanBtn;
    private UILabel ScoreLabel;
    private UILabel HpLabel;
    private UILabel WaveLabel;
    private UILabel MemberLabel;
    private UILabel SelfPlayerLabel;
    private UILabel BulletLabel;
    private GameObject SwitchWeaponBtn;
    private GameObject Game;
    private GameObject Lobby;
    private GameObject ResultPanel;
    private bool isStart = false;
    private UIGrid RoomGrid;
    private UIGrid ResultGrid;
    private UIGrid PlayerList;
    private UISlider HpSlider;
    /// <summary>
    /// Zhunxin is shown for every WeaponId other than 1 and may carry a ShotWeaponAimBehaviour;
    /// Zhunxin1 is shown while WeaponId is 1.
    /// </summary>
    GameObject Zhunxin;
    GameObject Zhunxin1;
    GameObject Huandan;
    GameObject meizidantixing;
    GameObject Danjiatishi;
    public ShotView() { }

    protected override void Init()
    {
        CreateUi("ShotView");
    }

    public override void OnResourceLoaded(string strFileID, string strResourceName, UnityEngine.Object go)
    {
        // The base call comes first, and then each widget is found by its path under UiTransform.
        // If a node is renamed or moved in the prefab, Find returns null and the chained
        // .gameObject or GetComponent call throws, so these paths must match the prefab.
        base.OnResourceLoaded(strFileID, strResourceName, go);
        BackBtn = UiTransform.Find("Lobby/TopLeft/BackBtn").gameObject;
        ExitBtn = UiTransform.Find("Game/TopLeft/ExitBtn").gameObject;
        StartHost = UiTransform.Find("Lobby/Center/StartHost").gameObject;
        DiscoveryBtn = UiTransform.Find("Lobby/Center/DiscoveryBtn").gameObject;
        RoomGrid = UiTransform.Find("Lobby/Center/Room/Grid").GetComponent<UIGrid>();

        ScoreLabel = UiTransform.Find("Game/TopRight/Score/Label").GetComponent<UILabel>();
        HpLabel = UiTransform.Find("Game/Top/Hp/HpLabel").GetComponent<UILabel>();
        WaveLabel = UiTransform.Find("Game/Top/Wave/Label").GetComponent<UILabel>();
        HpSlider = UiTransform.Find("Game/Top/Hp/HpSlider").GetComponent<UISlider>();
        MemberLabel = UiTransform.Find("Game/BottomRight/Member/Label").GetComponent<UILabel>();
        SelfPlayerLabel = UiTransform.Find("Game/TopRight/Player/SelfPlayerLabel").GetComponent<UILabel>();
        BulletLabel = UiTransform.Find("Game/BottomLeft/Bullet/BulletLabel").GetComponent<UILabel>();
        SwitchWeaponBtn = UiTransform.Find("Game/BottomRight/SwitchBtn").gameObject;
        HuandanBtn = UiTransform.Find("Game/BottomRight/HuandanBtn").gameObject;
        meizidantixing = UiTransform.Find("Game/BottomRight/HuandanBtn/meizidantixing").gameObject;
        Zhunxin = UiTransform.Find("Game/Center/Zhunxin").gameObject;
        Zhunxin1 = UiTransform.Find("Game/Center/Zhunxin1").gameObject;
        Danjiatishi = UiTransform.Find("Game/Center/Danjiatishi").gameObject;
        Game = UiTransform.Find("Game").gameObject;
        Lobby = UiTransform.Find("Lobby").gameObject;
        ResultGrid = UiTransform.Find("ResultPanel/Result/Grid").GetComponent<UIGrid>();
        PlayerList = UiTransform.Find("Game/Left/PlayerList/Grid").GetComponent<UIGrid>();
        ToLobbyBtn = UiTransform.Find("ResultPanel/TopLeft/ToLobbyBtn").gameObject;
        ResultPanel = UiTransform.Find("ResultPanel").gameObject;
        Huandan = UiTransform.Find("Game/Bottom/Huandan").gameObject;
        // Because an int plus a string concatenates, 0 + "/" + 0 evaluates to "0/0", the same wave
        // text OnEndGame restores. SetText then shows the lobby, since isStart is still false.
        WaveLabel.text = GetUIInfo(91,0            + "/" + 0);
        SetText();
        SetIDS();
    }

    /// <summary>
    /// Pulls health and score from ShotModel when a round starts. The float cast makes the slider
    /// ratio fractional: 30 of 100 gives 0.3, where division of two integers would give 0. A MaxHp
    /// of 0 yields Infinity or NaN rather than an exception.
    /// </summary>
    private void initData() {
        this.HpLabel.text = Singleton<ShotModel>.Instance.HpInfo;
        this.ScoreLabel.text = GetUIInfo((int)UIInfoID.ShotPlayerScore, Singleton<ShotModel>.Instance.CurrScore);
        this.HpSlider.value = (float)Singleton<ShotModel>.Instance.Hp / Singleton<ShotModel>.Instance.MaxHp;
    }

    /// <summary>
    /// Binds localized text ids to the static labels of the Lobby and ResultPanel, addressed by
    /// path under the view.
    /// </summary>
    protected override void SetIDS()
    {
        //region Lobby
        SetUIIDS("Lobby/Center/Bg/Label", 87);
        SetUIIDS("Lobby/Center/StartHost/Label", 88);
        SetUIIDS("Lobby/Center/DiscoveryBtn/Label", 89);

        //region ResultPanel
        SetUIIDS("ResultPanel/Bg/Label", 94);
    }

    protected virtual void OnStartGame()
    {
        // isStart must be set before SetText, which reads it to show the Game panel and hide the
        // Lobby.
        isStart = true;

        initData();
        SetText();
        // A round starts on the first weapon, so with its crosshair.
        Zhunxin.SetActive(true);
        Zhunxin1.SetActive(false);
    }
    /// <summary>
    /// Despite its name, this sets panel visibility from isStart, hides the result panel and clears
    /// its stale rows. Room rows are cleared only while RoomGrid's own active flag is on;
    /// activeSelf ignores whether its parent Lobby is shown.
    /// </summary>
    private void SetText() {
        Game.SetActive(isStart);
        Lobby.SetActive(!isStart);
        ResultPanel.SetActive(false);
        NGUITools.DestroyChildren(ResultGrid.transform);
        if (RoomGrid.gameObject.activeSelf)
        {
            NGUITools.DestroyChildren(RoomGrid.transform);
        }
    }

    private void OnOtherPlayerJoin(string name)
    {
    }
    private void OnSelfPlayerJoin(string netId)
    {
        // Shows the local player's netId through text id PlayerNumber.
        SelfPlayerLabel.text = GetUIInfo((int)UIInfoID.PlayerNumber, netId);
    }
    private void OnMonsterBeKilled(int argus)
    {
        // The int argument is not read; the label shows ShotModel's current score.
        this.ScoreLabel.text = GetUIInfo((int)UIInfoID.ShotPlayerScore, Singleton<ShotModel>.Instance.CurrScore);
    }
    private void OnPlayerBeHit(HitPlayerInfo argus)
    {
        // Spawns an effect from the ShotGame bundle under the UI effect root.
        var go = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ShotGame, "Effects/UI_Effect_zhanjian_jiguang_hong_SG");

        go.transform.parent = MonoSingleton<RootManager>.Instance.UiEffectRoot;
        // Rate is a fraction of the screen, turned into an offset from the screen centre. On a
        // 1920-pixel width, Rate.x 0.75 gives 1920 * 0.75 - 960 = 480. Screen.width / 2 is integer
        // division, so an odd width of 1921 also subtracts 960.
        go.transform.localPosition = new Vector3(Screen.width * argus.Rate.x - Screen.width / 2, Screen.height * argus.Rate.y - Screen.height / 2, 0);

        // Health comes from the event's currentHealth, while MaxHp is still read from ShotModel.
        HpLabel.text = argus.currentHealth + "/" + Singleton<ShotModel>.Instance.MaxHp;
        HpSlider.value = (float)argus.currentHealth / (float)Singleton<ShotModel>.Instance.MaxHp;
    }

    /// <summary>
    /// Moves the active aim marker to follow a shake offset. The marker is picked by WeaponId:
    /// Zhunxin1 for weapon 1, otherwise Zhunxin. If Zhunxin carries a ShotWeaponAimBehaviour, that
    /// behaviour is re-initialized with the weapon on every call.
    /// </summary>
    private void OnShakeZhunxin(Vector2 argus)
    {
        GameObject go;
        ShotWeaponAimBehaviour aim = null;

        var weapon = (MonoSingleton<ShotGameBase>.Instance as ShotGame).Player.WeaponId;
    
        if (weapon == 1)
        {
            go = Zhunxin1;
        }
        else
        {
            go = Zhunxin;
            aim = go.GetComponent<ShotWeaponAimBehaviour>();
            // Unity's bool conversion of a component is false when GetComponent found none, so
            // markers without the behaviour skip the aim calls.
            if (aim)
            {
                aim.InitData(weapon);
            }
        }

        // A zero offset means reset: the marker snaps back to the origin, any running tween is
        // cancelled and the aim point is restored. Unity's Vector2 equality is approximate, so an
        // offset within about 1e-5 of zero also resets.
        if (argus == Vector2.zero)
        {
            go.transform.localPosition = Vector3.zero;
            iTween.Stop(go);
            if (aim)
            {
                aim.RevertAimPoint();
            }
        }
        else
        {
            // Tweens the local position to the offset over 0.1 seconds instead of jumping there.
            // The aim behaviour is told to update right away, before the tween finishes.
            iTween.MoveTo(go, iTween.Hash("islocal", true, "position", new Vector3(argus.x, argus.y, 0), "time", 0.1f));
            if (aim)
            {
                aim.UpdateAimObj();
            }
        }
    }

    /// <summary>
    /// Each broadcast payload is expected as three colon-separated fields, the first
    /// "NetworkManager" and the third the port; any other payload is skipped. The sender address
    /// is taken from the fourth colon field of each result's serverAddress.
    /// </summary>
    private void OnDiscoveryRoom(DiscoveryData data)
    {
        foreach (var key in data.Result.Keys)
        {
            NetworkBroadcastResult result = data.Result[key];
            string payload = ShotClientDiscovery.BytesToString(result.broadcastData);
            string[] fields = payload.Split(':');
            // Every result's serverAddress needs at least four colon-separated fields, because
            // this log indexes [3] before the payload is checked. For an address written as
            // ::ffff:a.b.c.d, Split gives "", "", "ffff" and "a.b.c.d", so [3] is a.b.c.d.
            Debug.Log("Game at #data string#" + payload + "###" + result.serverAddress.Split(':')[3]);
            // The parsed value is discarded here. TryParse only proves that fields[2] is an
            // integer, so Convert.ToInt32 below cannot throw on it.
            if (fields.Length == 3 && fields[0] == "NetworkManager" && int.TryParse(fields[2], out _))
            {
                if (NetworkManager.singleton != null)
                {
                    // Rooms are listed only while no client exists; once
                    // NetworkManager.singleton.client is set, further broadcasts are ignored.
                    if (NetworkManager.singleton.client == null)
                    {
                        string networkAddress = result.serverAddress.Split(':')[3];
                        int networkPort = Convert.ToInt32(fields[2]);
                        // The same address and port reported again does not add a second row.
                        if (!HasRoomInfo(networkAddress, networkPort))
                        {
                            // Ports outside the half-open range from PORT1 up to, but not
                            // including, PORT2 are dropped.
                            if (networkPort >= ShotNetworkMgr.PORT1 && networkPort < ShotNetworkMgr.PORT2)
                            {
                                GameObject go = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.UI, "ShotRoomInfoItem");
                                go.transform.parent = RoomGrid.transform;
                                go.transform.localPosition = Vector3.zero;
                                go.transform.localScale = Vector3.one;
                                ShotRoomInfo info = go.GetComponent<ShotRoomInfo>();
                                info.SetData(networkAddress, networkPort);
                                // Reposition lays the rows out now, and repositionNow asks the
                                // grid to lay them out again on its next update. SetRoomInfoIndex
                                // then renumbers every row so the numbers follow the new child
                                // order.
                                RoomGrid.Reposition();
                                RoomGrid.repositionNow = true;
                                SetRoomInfoIndex();
                                Debug.Log("MyNetManager [" + fields[1] + "];[" + Convert.ToInt32(fields[2]) + "]");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces the HUD with the result panel and rebuilds it. Old rows are destroyed, then one
    /// ShotResultInfoItem per entry is added with its array index, so rows follow the order of the
    /// array.
    /// </summary>
    private void OnShowGameResult(ShotWinInfo[] argus)
    {
        ResultPanel.SetActive(true);
        Game.SetActive(false);
        NGUITools.DestroyChildren(ResultGrid.transform);
        for (int i = 0; i < argus.Length; i++)
        {
            GameObject go = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.UI, "ShotResultInfoItem");
            go.transform.parent = ResultGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            ShotResultInfo info = go.GetComponent<ShotResultInfo>();
            info.SetData(i, argus[i]);
            ResultGrid.Reposition();
        }
    }
    /// <summary>
    /// Reconciles the HP rows with the array by NetId in two passes. The first pass updates a
    /// matching row or adds a new one, passing each entry's array index. The second pass removes
    /// rows whose NetId is absent. Each pass compares every row with every entry, so the work grows
    /// with rows times entries.
    /// </summary>
    void OnShowPlayerHp(ShotPlayerHpData[] argus)
    {
        for (int i = 0; i < argus.Length; i++)
        {
            bool contain = false;
            ShotPlayerHpInfo hpinfo;
            for (int j = 0; j < PlayerList.transform.childCount; j++)
            {
                hpinfo = PlayerList.transform.GetChild(j).GetComponent<ShotPlayerHpInfo>();
                // Every child of PlayerList must carry a ShotPlayerHpInfo whose Data is set, since
                // its NetId is read without a null check.
                if (hpinfo.Data.NetId == argus[i].NetId)
                {
                    contain = true;
                    hpinfo.SetData(i, argus[i]);
                    break;
                }
            }
            if (!contain)
            {
                GameObject go = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.UI, "ShotPlayerHpItem");
                go.transform.parent = PlayerList.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                ShotPlayerHpInfo info = go.GetComponent<ShotPlayerHpInfo>();
                info.SetData(i, argus[i]);
                PlayerList.Reposition();
                PlayerList.repositionNow = true;
            }
        }
        ShotPlayerHpInfo rowInfo;
        // Rows to remove are collected first and destroyed after the scan. Object.Destroy is
        // deferred to end of frame, so they leave the list first to be out of the Reposition below.
        List<ShotPlayerHpInfo> removeInfoList = new List<ShotPlayerHpInfo>();
        bool stillListed;
        // This scan only reads children, so childCount stays fixed while i walks through it.
        for (int i = 0; i < PlayerList.transform.childCount; i++)
        {
            stillListed = false;
            rowInfo = PlayerList.transform.GetChild(i).GetComponent<ShotPlayerHpInfo>();
            for (int j = 0; j < argus.Length; j++)
            {
                if (rowInfo.Data.NetId == argus[j].NetId)
                {
                    stillListed = true;
                    break;
                }
            }
            if (!stillListed)
            {
                removeInfoList.Add(rowInfo);
            }
        }
        for (int i = 0; i < removeInfoList.Count; i++)
        {
            removeInfoList[i].transform.parent = null;
            UnityEngine.Object.Destroy(removeInfoList[i].gameObject);
        }
        PlayerList.Reposition();
    }

    /// <summary>
    /// Numbers rows from 1 in child order: with three rooms, the third child gets 3.
    /// </summary>
    void SetRoomInfoIndex()
    {
        int count = RoomGrid.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            var info = RoomGrid.transform.GetChild(i).GetComponent<ShotRoomInfo>();
            info.SetIndex(i + 1);
        }
    }

    /// <summary>
    /// A linear scan that delegates each match to ShotRoomInfo.Compare; it returns false for an
    /// empty grid.
    /// </summary>
    private bool HasRoomInfo(string networkAddress, int networkPort)
    {
        int count = RoomGrid.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            var info = RoomGrid.transform.GetChild(i).GetComponent<ShotRoomInfo>();
            if (info.Compare(networkAddress, networkPort))
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// The base handler runs first, and then the clicked object is matched by reference to the
    /// cached buttons. The host and discovery branches cast with as, so NetworkManager.singleton
    /// must be a ShotNetworkMgr or the call throws on null. ExitBtn and ToLobbyBtn both lead to
    /// ExitGame.
    /// </summary>
    protected override void OnClickHandler(GameObject go)
    {
        base.OnClickHandler(go);
        if (go == StartHost)
        {
            (NetworkManager.singleton as ShotNetworkMgr).StartAsHost();
        }
        else if (go == DiscoveryBtn)
        {
            (NetworkManager.singleton as ShotNetworkMgr).ListenerRoom();
        }
        else if (go == BackBtn)
        {
            // Back leaves the lobby for the main scene and main view.
            MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.MainScene, ViewType.MainView);
        }
        else if (go == ExitBtn)
        {
            ExitGame();
        }
        else if (go == SwitchWeaponBtn)
        {
            SwitchWeapon();
        }
        else if (go == ToLobbyBtn)
        {
            ExitGame();
        }else if (go == HuandanBtn)
        {
            (MonoSingleton<ShotGameBase>.Instance as ShotGame).PressKey2();
        }
    }

    /// <summary>
    /// Clears the HP rows, then stops the player through ShotGame. The ShotGameBase singleton must
    /// be a ShotGame, or the cast gives null.
    /// </summary>
    public void ExitGame()
    {
        NGUITools.DestroyChildren(PlayerList.transform);
        (MonoSingleton<ShotGameBase>.Instance as ShotGame).Player.Stop();
    }

    public void SwitchWeapon()
    {
        // The notification is dispatched before WeaponId is read, so the marker shown follows
        // whatever weapon its handlers leave set: Zhunxin1 for weapon 1, otherwise Zhunxin.
        Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.SwitchWeapon);
        if ((MonoSingleton<ShotGameBase>.Instance as ShotGame).Player.WeaponId == 1) {
            Zhunxin.SetActive(false);
            Zhunxin1.SetActive(true);
        }else
        {
            Zhunxin.SetActive(true);
            Zhunxin1.SetActive(false);
        }
    }
    /// <summary>
    /// Unsubscribes exactly the handlers OpenView subscribes, before the base close. A handler
    /// added to OpenView but not to this list stays subscribed after the view closes.
    /// </summary>
    public override void CloseView(bool dispose = true)
    {
        Singleton<NotificationCenter_Val<HitPlayerInfo>>.Instance.UnregisterObserver(NotifyType.PlayerBeHit, OnPlayerBeHit);
        Singleton<NotificationCenter_Val<int>>.Instance.UnregisterObserver(NotifyType.MonsterBeKilled, OnMonsterBeKilled);
        Singleton<NotificationCenter_Ref<string>>.Instance.UnregisterObserver(NotifyType.ShowWave, OnShowWave);
        Singleton<NotificationCenter_Val<int>>.Instance.UnregisterObserver(NotifyType.ShowMember,OnShowMember);
        Singleton<NotificationCenter_Val<GameState>>.Instance.UnregisterObserver(NotifyType.EndGame, OnEndGame);
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.StartGame, OnStartGame);
        Singleton<NotificationCenter_Ref<string>>.Instance.UnregisterObserver(NotifyType.OtherPlayerJoin, OnOtherPlayerJoin);
        Singleton<NotificationCenter_Ref<string>>.Instance.UnregisterObserver(NotifyType.SelfPlayerJoin, OnSelfPlayerJoin);
        Singleton<NotificationCenter_Ref<ShotWinInfo[]>>.Instance.UnregisterObserver(NotifyType.ShowGameResult, OnShowGameResult);
        Singleton<NotificationCenter_Val<DiscoveryData>>.Instance.UnregisterObserver(NotifyType.DiscoveryRoom, OnDiscoveryRoom);
        Singleton<NotificationCenter_Ref<int[]>>.Instance.UnregisterObserver(NotifyType.UpdateBullet, OnUpdateBullet);
        Singleton<NotificationCenter_Ref<ShotPlayerHpData[]>>.Instance.UnregisterObserver(NotifyType.ShowPlayerHp, OnShowPlayerHp);
        Singleton<NotificationCenter_Val<Vector2>>.Instance.UnregisterObserver(NotifyType.ShakeZhunxin, OnShakeZhunxin);
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.Huandan, OnHuandan);
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.HuandanOk, OnHuandanOk);
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.NoBullet, OnNoBullet);
        base.CloseView(dispose);
    }
    void OnUpdateBullet(int[] argus)
    {
        // Expects at least two values, shown as first/second: {12, 30} gives "12/30". A shorter
        // array throws IndexOutOfRangeException.
        BulletLabel.text = string.Format("{0}/{1}", argus[0], argus[1]);
    }

    void OnShowMember(int argus)
    {
        // Unity's bool check skips the update when MemberLabel is null or destroyed.
        if (MemberLabel)
        {
            MemberLabel.text = GetUIInfo(93, argus);
        }
    }

    void OnShowWave(string argus)
    {
        // The wave string is passed unchanged into text id 91, the same id used for the "0/0"
        // reset.
        WaveLabel.text = GetUIInfo(91,argus);
    }

    /// <summary>
    /// Ends the round: isStart is cleared, and each outcome pops a message with its own text id.
    /// Only Game_Exit also calls SetText to bring back the lobby; other outcomes leave the panels
    /// as they are. Any other GameState only resets the wave text.
    /// </summary>
    void OnEndGame(GameState argus)
    {
        isStart = false;

        if (argus == GameState.Game_Success)
        {
            Singleton<ViewManager>.Instance.PopupView(GetUIInfo(66), 2f, false);
            var go = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ShotGame, "Effects/UI_Eff_lihua", true);
            // With worldPositionStays set to false, the effect keeps its prefab's local position,
            // rotation and scale relative to the effect root.
            go.transform.SetParent(MonoSingleton<RootManager>.Instance.UiEffectRoot, false);           
        }
        else if (argus == GameState.Game_Player_Failure)
        {
            Singleton<ViewManager>.Instance.PopupView(GetUIInfo(67), 2f, false);
        }
        else if (argus == GameState.Game_Failure)
        {
            Singleton<ViewManager>.Instance.PopupView(GetUIInfo(68), 2f, false);
        }
        else if (argus == GameState.Game_Exit)
        {
            SetText();
            Singleton<ViewManager>.Instance.PopupView(GetUIInfo(69), 2f, false);
        }
        WaveLabel.text = GetUIInfo(91, 0 + "/" + 0);
    }

    public override void OpenView()
    {
        // Subscriptions are made before the base open. CloseView must remove each one with the
        // same center type and NotifyType.
        Singleton<NotificationCenter_Val<HitPlayerInfo>>.Instance.RegisterObserver(NotifyType.PlayerBeHit, OnPlayerBeHit);
        Singleton<NotificationCenter_Val<int>>.Instance.RegisterObserver(NotifyType.MonsterBeKilled, OnMonsterBeKilled);
        Singleton<NotificationCenter_Val<GameState>>.Instance.RegisterObserver(NotifyType.EndGame, OnEndGame);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.StartGame, OnStartGame);
        Singleton<NotificationCenter_Ref<string>>.Instance.RegisterObserver(NotifyType.OtherPlayerJoin, OnOtherPlayerJoin);
        Singleton<NotificationCenter_Ref<string>>.Instance.RegisterObserver(NotifyType.SelfPlayerJoin, OnSelfPlayerJoin);
        Singleton<NotificationCenter_Val<DiscoveryData>>.Instance.RegisterObserver(NotifyType.DiscoveryRoom, OnDiscoveryRoom);
        Singleton<NotificationCenter_Ref<string>>.Instance.RegisterObserver(NotifyType.ShowWave, OnShowWave);
        Singleton<NotificationCenter_Val<int>>.Instance.RegisterObserver(NotifyType.ShowMember, OnShowMember);
        Singleton<NotificationCenter_Ref<ShotWinInfo[]>>.Instance.RegisterObserver(NotifyType.ShowGameResult, OnShowGameResult);
        Singleton<NotificationCenter_Ref<int[]>>.Instance.RegisterObserver(NotifyType.UpdateBullet, OnUpdateBullet);
        Singleton<NotificationCenter_Ref<ShotPlayerHpData[]>>.Instance.RegisterObserver(NotifyType.ShowPlayerHp, OnShowPlayerHp);
        Singleton<NotificationCenter_Val<Vector2>>.Instance.RegisterObserver(NotifyType.ShakeZhunxin, OnShakeZhunxin);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.Huandan, OnHuandan);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.HuandanOk, OnHuandanOk);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.NoBullet, OnNoBullet);

        base.OpenView();
    }

    /// <summary>
    /// NoBullet shows meizidantixing and Danjiatishi. OnHuandan hides both and shows Huandan, and
    /// OnHuandanOk hides all three. Nothing else in this view shows Huandan.
    /// </summary>
    private void OnNoBullet()
    {
        meizidantixing.SetActive(true);
        Danjiatishi.SetActive(true);
    }
    private void OnHuandan()
    {
        meizidantixing.SetActive(false);
        Danjiatishi.SetActive(false);
        Huandan.SetActive(true);
    }

    private void OnHuandanOk()
    {
        Huandan.SetActive(false);
        meizidantixing.SetActive(false);
        Danjiatishi.SetActive(false);
    }

}
