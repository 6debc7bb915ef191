/*
 * Drives the UI of a networked tank game across three panels: Lobby, Game and ResultPanel.
 * OnResourceLoaded caches widgets by path and calls SetText, which shows Lobby or Game depending
 * on isStart. OpenView subscribes handlers to the notification centers, and CloseView unsubscribes
 * the same set and cancels the combo timer. The handlers read TankModel and the TankGame singleton
 * to update labels, sliders, grids and effects, so they rely on the cached fields already being
 * set. Lobby clicks either pick a group and host, or listen for broadcasts; discovered rooms fill
 * RoomGrid without duplicates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;
using UnityEngine.Networking.Types;

public class TankView : BaseView
{
    GameObject BackBtn;
    GameObject ExitBtn;
    GameObject StartHost;
    GameObject DiscoveryBtn;
    GameObject ToLobbyBtn;
    GameObject HuandanBtn;
    

    UILabel ScoreLabel;
    UILabel HpLabel;
    UILabel WaveLabel;
    UILabel MemberLabel;
    UILabel SelfPlayerLabel;
    UILabel BulletLabel;
    UILabel ChartLabel;
    UILabel CombMsgLabel;
    /// <summary>
    /// One handle shared by OnTankCombKill and CloseView, so a pending hide of CombMsg can always
    /// be cancelled.
    /// </summary>
    vp_Timer.Handle CombMsgTimer = new vp_Timer.Handle();
    GameObject CombMsg;


    GameObject SwitchWeaponBtn;


    GameObject Game;
    GameObject Lobby;
    GameObject ResultPanel;

    GameObject OwnBtn;
    GameObject EnemyBtn;

    /// <summary>
    /// True from OnStartGame until OnEndGame; SetText reads it to choose between the Game and Lobby
    /// panels.
    /// </summary>
    bool isStart = false;
    UIGrid RoomGrid;
    UIGrid ResultGrid;
    UIGrid PlayerList;


    UISlider HpSlider;

    GameObject Zhunxin;
    GameObject Zhunxin1;

    GameObject CloseGroupBtn;


    GameObject LobbyGroup;
    GameObject AimBtn;

    /// <summary>
    /// The crosshair effect currently shown under UiEffectRoot. OnTankShowZhunxin keeps it while
    /// the requested type matches and replaces it otherwise.
    /// </summary>
    GameObject currZhunxin;

    UISprite RankIcon;

    GameObject Huandan;

    GameObject meizidantixing;
    GameObject Danjiatishi;

    /// <summary>
    /// Only requests the "TankView" UI; widget lookups wait for OnResourceLoaded.
    /// </summary>
    protected override void Init()
    {
        base.CreateUi("TankView", true);
    }

    public override void OnResourceLoaded(string strFileID, string strResourceName, UnityEngine.Object go)
    {
        base.OnResourceLoaded(strFileID, strResourceName, go);
        
        // Each Find below returns null for a path missing from the prefab, and the following
        // .gameObject or GetComponent then throws, so the paths must match the prefab hierarchy.
        BackBtn = UiTransform.Find("Lobby/TopLeft/BackBtn").gameObject;
        ExitBtn = UiTransform.Find("Game/TopLeft/ExitBtn").gameObject;
        StartHost = this.UiTransform.Find("Lobby/Center/StartHost").gameObject;
        DiscoveryBtn = this.UiTransform.Find("Lobby/Center/DiscoveryBtn").gameObject;
        RoomGrid = this.UiTransform.Find("Lobby/Center/Room/Grid").GetComponent<UIGrid>();
        ScoreLabel = this.UiTransform.Find("Game/TopRight/Score/Label").GetComponent<UILabel>();
        HpLabel = this.UiTransform.Find("Game/Top/Hp/HpLabel").GetComponent<UILabel>();
        WaveLabel = this.UiTransform.Find("Game/Top/Wave/Label").GetComponent<UILabel>();
        HpSlider = this.UiTransform.Find("Game/Top/Hp/HpSlider").GetComponent<UISlider>();

        MemberLabel = this.UiTransform.Find("Game/BottomRight/Member/Label").GetComponent<UILabel>();
        ChartLabel = this.UiTransform.Find("Game/BottomRight/Chart/Label").GetComponent<UILabel>();
        SelfPlayerLabel = this.UiTransform.Find("Game/TopRight/Player/SelfPlayerLabel").GetComponent<UILabel>();
        RankIcon = this.UiTransform.Find("Game/TopRight/Player/Icon").GetComponent<UISprite>();
        BulletLabel = this.UiTransform.Find("Game/BottomLeft/Bullet/BulletLabel").GetComponent<UILabel>();

        SwitchWeaponBtn = this.UiTransform.Find("Game/BottomRight/SwitchBtn").gameObject;
        HuandanBtn = this.UiTransform.Find("Game/BottomRight/HuandanBtn").gameObject;
        meizidantixing = this.UiTransform.Find("Game/BottomRight/HuandanBtn/meizidantixing").gameObject;

        AimBtn = this.UiTransform.Find("Game/BottomRight/AimBtn").gameObject;
        Zhunxin = this.UiTransform.Find("Game/Center/Zhunxin").gameObject;
        Zhunxin1 = this.UiTransform.Find("Game/Center/Zhunxin1").gameObject;

        Danjiatishi = this.UiTransform.Find("Game/Center/Danjiatishi").gameObject;

        Game = this.UiTransform.Find("Game").gameObject;
        Lobby = this.UiTransform.Find("Lobby").gameObject;

        LobbyGroup = UiTransform.Find("Lobby/Center/Group").gameObject;
        ResultGrid = this.UiTransform.Find("ResultPanel/Result/Grid").GetComponent<UIGrid>();
        PlayerList = this.UiTransform.Find("Game/Left/PlayerList/Grid").GetComponent<UIGrid>();
        ToLobbyBtn = this.UiTransform.Find("ResultPanel/TopLeft/ToLobbyBtn").gameObject;
        ResultPanel = this.UiTransform.Find("ResultPanel").gameObject;
        CombMsgLabel = this.UiTransform.Find("Game/Bottom/CombMsg/Label").GetComponent<UILabel>();
        CombMsg = this.UiTransform.Find("Game/Bottom/CombMsg").gameObject;
        OwnBtn = this.UiTransform.Find("Lobby/Center/Group/OwnBtn").gameObject;
        EnemyBtn = this.UiTransform.Find("Lobby/Center/Group/EnemyBtn").gameObject;
        CloseGroupBtn = this.UiTransform.Find("Lobby/Center/Group/CloseGroupBtn").gameObject;

        Huandan = this.UiTransform.Find("Game/Bottom/Huandan").gameObject;

        // The wave label starts at "0/0" through text id 91, the same value OnEndGame writes back.
        this.WaveLabel.text = this.GetUIInfo(91, new object[] 
        {
            0 + "/" + 0
        });

        // With isStart still false on first load, SetText shows Lobby and hides Game.
        this.SetText();
        this.SetIDS();
    }

    /// <summary>
    /// Pulls HP and score from TankModel and sets the slider to Hp/MaxHp, e.g. 75/100 gives 0.75. A
    /// MaxHp of 0 gives an infinite or NaN float rather than an exception. The rank display is
    /// reset to 1.
    /// </summary>
    void initData()
    {
        this.HpLabel.text = Singleton<TankModel>.Instance.HpInfo;
        this.ScoreLabel.text = GetUIInfo(92, new object[] { Singleton<TankModel>.Instance.CurrScore });
        this.HpSlider.value = (float)Singleton<TankModel>.Instance.Hp / (float)Singleton<TankModel>.Instance.MaxHp ;
        this.OnTankChangeRank(1);
    }



    protected override void SetIDS()
    {
        this.SetUIIDS("Lobby/Center/Bg/Label", 87);
        this.SetUIIDS("Lobby/Center/StartHost/Label",88);
        this.SetUIIDS("Lobby/Center/DiscoveryBtn/Label",89);
        this.SetUIIDS("ResultPanel/Bg/Label", 94);
    }


	/// <summary>
	/// Reached from the StartGame notification and from RestartGame. isStart is set first so that
	/// SetText switches to the Game panel.
	/// </summary>
	protected virtual void OnStartGame(){
        this.isStart = true;
        this.initData();
        this.SetText();
	}


    public void RestartGame(){
        this.OnStartGame();
    }

    /// <summary>
    /// Resets panel visibility from isStart and always hides the result and group panels. Result
    /// rows are always cleared. Room rows are cleared only when RoomGrid's own object is active
    /// (activeSelf, not its hierarchy).
    /// </summary>
    private void SetText(){
        Game.SetActive(isStart) ;
        Lobby.SetActive(!isStart);
        ResultPanel.SetActive(false);
        LobbyGroup.SetActive(false);
        NGUITools.DestroyChildren(ResultGrid.transform);
        if (RoomGrid.gameObject.activeSelf)
        {
            NGUITools.DestroyChildren(RoomGrid.transform);
        }
    }


    void OnOtherPlayerJoin(string name){
    }
    void OnSelfPlayerJoin(string name){
    }
    /// <summary>
    /// The argument is ignored; the score is read again from TankModel.
    /// </summary>
    void OnMonsterBeKilled(int argus){
        this.ScoreLabel.text = GetUIInfo(92, new object[] { Singleton<TankModel>.Instance.CurrScore });
    }
    void OnPlayerBeHit(TankHitPlayerInfo argus)
    {
        // Hit effects are parented to UiEffectRoot, which ExitGame clears. Passing false to
        // SetParent keeps the effect's local layout.
        GameObject effect = ResourceManager.Instance.InstBundleRes(FileIdType.TankGame, "Effects/UI_Eff_tank_SG", true);
        effect.transform.SetParent(RootManager.Instance.UiEffectRoot, false);
        this.UpdateHp(argus.currentHealth);
    }

    /// <summary>
    /// The current value comes from the argument, but the maximum comes from TankModel. For
    /// example, 30 with MaxHp 120 gives "30/120" and a slider value of 0.25.
    /// </summary>
    void UpdateHp(int currentHealth)
    {
        this.HpLabel.text = currentHealth + "/" + Singleton<TankModel>.Instance.MaxHp;
        this.HpSlider.value = (float)currentHealth / (float)Singleton<TankModel>.Instance.MaxHp;
    }

    /// <summary>
    /// Moves the fixed Zhunxin widget, not currZhunxin. A zero vector snaps it back and stops any
    /// tween; any other vector tweens it to that local position over 0.1 s.
    /// </summary>
    void OnShakeZhunxin(Vector2 argus){
        GameObject go;

        TankWeaponAimBehaviour aim = null;
        // If the game singleton is not a TankGame, the "as" cast yields null and reading Player
        // throws.
        int weaponId = (MonoSingleton<TankGameBase>.Instance as TankGame).Player.WeaponId;
        go = Zhunxin;

        // The aim component is optional. When present, it is reinitialised with the player's
        // current WeaponId on every call.
        aim = go.GetComponent<TankWeaponAimBehaviour>();
        if (aim)
        {
            aim.InitData(weaponId);
        }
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
            iTween.MoveTo(go, iTween.Hash("islocal", true, "position", new Vector3(argus.x, argus.y, 0f), "time", 0.1f));
            if (aim)
            {
                aim.UpdateAimObj();
            }
        }
    }


    /// <summary>
    /// Accepts a broadcast only when its payload has three colon-separated parts: "NetworkManager",
    /// any middle part, and a numeric port, e.g. "NetworkManager:x:7777". The local NetworkManager
    /// must exist and have no client yet, so once connected, further broadcasts are ignored.
    /// </summary>
    void OnDiscoveryRoom(TankDiscoveryData data){


        foreach(string key in data.Result.Keys){
            NetworkBroadcastResult result = data.Result[key];
            string readStr = TankClientDiscovery.BytesToString(result.broadcastData);
            string[] sArray = readStr.Split(':');

                UnityEngine.Networking.NetworkManager nm = NetworkManager.singleton;
                if (sArray.Length == 3 && sArray[0] == "NetworkManager" && int.TryParse(sArray[2], out _) && nm!=null && nm.client==null)
            {
                // The address is taken from the fourth colon-separated part of this result's sender
                // address. A sender string with fewer than four parts throws an index error here.
                string networkAddress = result.serverAddress.Split(':')[3];
                int networkPort = Convert.ToInt32(sArray[2]);
                // Rooms are deduplicated by address and port, and the port must lie in [PORT1,
                // PORT2), lower bound included and upper excluded.
                if(!this.HasRoomInfo(networkAddress,networkPort) && networkPort >= TankNetworkMgr.PORT1 && networkPort < TankNetworkMgr.PORT2){
                   
                    GameObject item = ResourceManager.Instance.InstBundleRes(FileIdType.UI,"TankRoomInfoItem", false);
                    item.transform.parent = RoomGrid.transform;
                    item.transform.localPosition = Vector3.zero;
                    item.transform.localScale = Vector3.one;
                    TankRoomInfo comp = item.GetComponent<TankRoomInfo>();
                    comp.SetData(networkAddress, networkPort);
                    // Reposition lays the grid out immediately, and repositionNow asks NGUI for
                    // another layout on the grid's next update.
                    RoomGrid.Reposition();
                    RoomGrid.repositionNow = true;
                    // Renumbers every room after each insert, so the indices stay 1-based in child
                    // order.
                    SetRoomInfoIndex();

                    Debug.Log("MyNetManager [" + sArray[1] + "];[" + Convert.ToInt32(sArray[2]) + "]");
                }
            }

        }
    }
        

    /// <summary>
    /// Hides Game, replaces any earlier rows, and adds one row per TankWinInfo in array order, each
    /// given its 0-based position i.
    /// </summary>
    void OnShowGameResult(TankWinInfo[] argus){
        ResultPanel.SetActive(true);


        Game.SetActive(false);
        NGUITools.DestroyChildren(ResultGrid.transform);
        for (int i = 0; i < argus.Length; i++)
        {
            GameObject item = ResourceManager.Instance.InstBundleRes(FileIdType.UI,"TankResultInfoItem", false);
            item.transform.parent = ResultGrid.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            TankResultInfo comp = item.GetComponent<TankResultInfo>();
            comp.SetData(i, argus[i]);
            ResultGrid.Reposition();
        }
    }


    /// <summary>
    /// Syncs PlayerList with argus by NetId: it updates existing rows, adds rows for unknown ids,
    /// and then removes rows whose id is absent. An empty array removes every row. A NetId repeated
    /// in argus updates the same row twice, and the later entry wins.
    /// </summary>
    void OnShowPlayerHp(TankPlayerHpData[] argus)
    {
        for (int i = 0; i < argus.Length; i++)
        {
            bool hasFind = false;
            // Linear search over the current rows, so each call costs rows times entries.
            for (int j = 0; j < PlayerList.transform.childCount; j++)
            {
                TankPlayerHpInfo tankPlayerHpInfo = PlayerList.transform.GetChild(j).GetComponent<TankPlayerHpInfo>();
                if (tankPlayerHpInfo.Data.NetId == argus[i].NetId )
                {
                    hasFind = true;
                    // Existing rows get their position in argus as the index; only a new row's
                    // index (its place in the list) picks its portrait.
                    tankPlayerHpInfo.SetData(i, argus[i]);
                    break;
                }
            }  
            if (!hasFind)
            {
                GameObject item = ResourceManager.Instance.InstBundleRes(FileIdType.UI,"TankPlayerHpItem", false);
                item.transform.parent = PlayerList.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                TankPlayerHpInfo comp = item.GetComponent<TankPlayerHpInfo>();
                // The index is read after parenting, so it equals this row's position at the end
                // of the list.
                comp.SetData(PlayerList.transform.childCount - 1, argus[i]);
                PlayerList.Reposition();
                PlayerList.repositionNow = true;
            }     
        }
        // Removals are collected first and destroyed afterwards, so the child loop is not changed
        // while it runs. Destroy is deferred, so the rows leave the list first to be out of the
        // Reposition below.
        List<TankPlayerHpInfo> waitForRemove = new List<TankPlayerHpInfo>();
        for (int j = 0; j < PlayerList.transform.childCount; j++)
        {
            bool existHud = false;
            TankPlayerHpInfo tankPlayerHpInfo = PlayerList.transform.GetChild(j).GetComponent<TankPlayerHpInfo>();
            for (int i = 0; i < argus.Length; i++)
            {
                if (tankPlayerHpInfo.Data.NetId == argus[i].NetId)
                {
                    existHud = true;
                    break;
                }
            }   
            if (!existHud)
            {
                waitForRemove.Add(tankPlayerHpInfo);
            }
        }
        foreach (TankPlayerHpInfo row in waitForRemove)
        {
            row.transform.parent = null;
            UnityEngine.Object.Destroy(row.gameObject);
        }
        PlayerList.Reposition();
    }



    /// <summary>
    /// Gives each room row its 1-based position, e.g. the third child gets 3.
    /// </summary>
    void SetRoomInfoIndex(){
        int childCount = RoomGrid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            TankRoomInfo comp = RoomGrid.transform.GetChild(i).GetComponent<TankRoomInfo>();
            comp.SetIndex(i + 1);
        }
    }


    /// <summary>
    /// Linear scan that asks each row's Compare whether it already holds this address and port.
    /// </summary>
    bool HasRoomInfo(string networkAddress, int networkPort){
        int childCount = RoomGrid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            TankRoomInfo comp = RoomGrid.transform.GetChild(i).GetComponent<TankRoomInfo>();

            if(comp.Compare(networkAddress,networkPort)){
                return true;
            }

        }
        return false;
    }

    Action<ETankGroup> selectGroupCb;
    /// <summary>
    /// Each call replaces the stored callback. The StartHost click passes none, so SelectGroup then
    /// only stores the group and hosts.
    /// </summary>
    public void OpenLobbyGroup(Action<ETankGroup> callback = null){
        this.selectGroupCb = callback;
        LobbyGroup.SetActive(true);
    }

    bool isHost;

    /// <summary>
    /// The base handler runs first, then the clicked object is matched by reference against the
    /// cached widgets. Objects not listed here are ignored.
    /// </summary>
    protected override void OnClickHandler(GameObject go)
	{
        base.OnClickHandler(go);  
        if (go == StartHost)
        {
            // isHost is set before the group panel opens, because SelectGroup reads it only later,
            // when OwnBtn or EnemyBtn is clicked.
            isHost = true;
            this.OpenLobbyGroup();
        }
        else if (go == DiscoveryBtn)
        {
            // Joining does not go through the group panel. ListenerRoom starts listening, and the
            // DiscoveryRoom notification then reaches OnDiscoveryRoom.
            isHost = false;
            (UnityEngine.Networking.NetworkManager.singleton as TankNetworkMgr).ListenerRoom();
        }
        else if (go == BackBtn)
        {
            MonoSingleton<GameSceneManager>.Instance.ChangeScene(SceneType.MainScene, ViewType.MainView);
        }
        else if (go == ExitBtn)
        {
            this.ExitGame();
        }else if(go == SwitchWeaponBtn){
            this.SwitchWeapon();
        }else if(go == ToLobbyBtn){
            // Leaving the result panel uses the same teardown as the in-game exit button.
            ExitGame();
        }else if(go == OwnBtn){
            this.SelectGroup(ETankGroup.Own);
        }else if(go == EnemyBtn){
            this.SelectGroup(ETankGroup.Enemy);
        }
        else if (go == CloseGroupBtn)
        {
            // Closing the group panel also clears isHost, so a later group choice does not start a
            // host.
            isHost = false;
            this.LobbyGroup.SetActive(false);
        }else if(go == AimBtn){
            NotificationCenterNoArg.Instance.ExecuteRegisteredFunc(NotifyType.TankCannonAim);
        }else if(go == HuandanBtn){
            (MonoSingleton<TankGameBase>.Instance as TankGame).PressKey2();
        }
	}

    /// <summary>
    /// The group is stored on TankGame before anything else. The panel closes, a host starts only
    /// if the last lobby click was StartHost, and the optional callback runs last with the same
    /// group.
    /// </summary>
    public void SelectGroup(ETankGroup group){
        (MonoSingleton<TankGameBase>.Instance as TankGame).Group = group;
        this.LobbyGroup.SetActive(false);
        if(isHost)
        {
            (UnityEngine.Networking.NetworkManager.singleton as TankNetworkMgr).StartAsHost(group);
            
            
        }
        if (this.selectGroupCb != null)
        {
            this.selectGroupCb(group);
        }
    }

    /// <summary>
    /// Clears the player rows and every UI effect, currZhunxin included, since it also lives under
    /// UiEffectRoot. It then stops the local player; panel switching is left to later
    /// notifications.
    /// </summary>
    public void ExitGame(){
        NGUITools.DestroyChildren(this.PlayerList.transform);
        NGUITools.DestroyChildren(RootManager.Instance.UiEffectRoot);
        (MonoSingleton<TankGameBase>.Instance as TankGame).Player.Stop();
    }

    //切换武器
    public void SwitchWeapon(){
        // Only broadcasts SwitchWeapon with no argument; listeners registered for it perform the
        // actual change.
        NotificationCenterNoArg.Instance.ExecuteRegisteredFunc(NotifyType.SwitchWeapon);
    }

    void OnTankShowZhunxin(ETankZhunxin argus){
        // Nothing is rebuilt when the requested type is already shown. After a destroy completes,
        // Unity's overloaded null check treats currZhunxin as null, so a new effect is created.
        if (this.currZhunxin != null && this.currZhunxin.GetComponent<TankZhunxin>().Type == argus)
        {
            return;
        }
        if (this.currZhunxin != null)
        {
            UnityEngine.Object.Destroy(this.currZhunxin);
        }
        string effName = string.Empty;
        Debug.Log("OnTankShowZhunxin" + argus);
        if(argus == ETankZhunxin.Normal)
        {
            effName = "UI_Eff_zhanjian_zhunxing11";
        }
        else if (argus == ETankZhunxin.NormalH)
        {
            effName = "UI_Eff_zhanjian_zhunxing11H";
        }
        else if (argus == ETankZhunxin.Aim)
        {
            effName = "UI_Eff_zhanjian_zhunxing12";
        }
        else if (argus == ETankZhunxin.AimH)
        {
            effName = "UI_Eff_zhanjian_zhunxing12H";
        }
        else
        {
            // Any other enum value falls back to the Normal effect asset.
            effName = "UI_Eff_zhanjian_zhunxing11";
        }
        // The effect is loaded from the TankGame bundle under "Effects/" and parented without
        // keeping world position.
        currZhunxin = ResourceManager.Instance.InstBundleRes(FileIdType.TankGame, "Effects/" + effName, true);
        currZhunxin.transform.SetParent(RootManager.Instance.UiEffectRoot, false);
    }
            

    

    public override void CloseView(bool dispose = true)
	{
        // This list mirrors OpenView one for one. A handler left registered would keep firing
        // after the view has closed.
        Singleton<NotificationCenter_Val<TankHitPlayerInfo>>.Instance.UnregisterObserver(NotifyType.PlayerBeHit, this.OnPlayerBeHit);
        Singleton<NotificationCenter_Val<int>>.Instance.UnregisterObserver(NotifyType.MonsterBeKilled, this.OnMonsterBeKilled);
        Singleton<NotificationCenter_Ref<string>>.Instance.UnregisterObserver(NotifyType.ShowWave, this.OnShowWave);
        Singleton<NotificationCenter_Val<int>>.Instance.UnregisterObserver(NotifyType.ShowMember, this.OnShowMember);
        Singleton<NotificationCenter_Val<GameState>>.Instance.UnregisterObserver(NotifyType.EndGame, this.OnEndGame);
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.StartGame, this.OnStartGame);
        Singleton<NotificationCenter_Ref<TankWinInfo[]>>.Instance.UnregisterObserver(NotifyType.ShowGameResult, this.OnShowGameResult);
        Singleton<NotificationCenter_Val<TankDiscoveryData>>.Instance.UnregisterObserver(NotifyType.DiscoveryRoom,this.OnDiscoveryRoom);
        Singleton<NotificationCenter_Ref<int[]>>.Instance.UnregisterObserver(NotifyType.UpdateBullet, this.OnUpdateBullet);
        Singleton<NotificationCenter_Ref<TankPlayerHpData[]>>.Instance.UnregisterObserver(NotifyType.ShowPlayerHp, this.OnShowPlayerHp);
        Singleton<NotificationCenter_Val<Vector2>>.Instance.UnregisterObserver(NotifyType.ShakeZhunxin, this.OnShakeZhunxin);
        Singleton<NotificationCenter_Ref<string>>.Instance.UnregisterObserver(NotifyType.TankCombKill, this.OnTankCombKill);
        Singleton<NotificationCenter_Val<ETankZhunxin>>.Instance.UnregisterObserver(NotifyType.TankShowZhunxin, this.OnTankShowZhunxin);
        Singleton<NotificationCenter_Val<int>>.Instance.UnregisterObserver(NotifyType.TankChangeRank, this.OnTankChangeRank);
        Singleton<NotificationCenter_Val<int>>.Instance.UnregisterObserver(NotifyType.TankUpdateHp, this.OnTankUpdateHp);
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.Huandan, this.OnHuandan);
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.HuandanOk, this.OnHuandanOk);
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.NoBullet, this.OnNoBullet);
        // Cancelling the combo-hide timer stops it from touching CombMsg after the view is closed.
        CombMsgTimer.Cancel();
		base.CloseView(dispose);
	}

    /// <summary>
    /// Shows the combo text and hides it TankGame.BroadingDelta seconds after the latest message.
    /// </summary>
    void OnTankCombKill(string argus)
    {
        this.CombMsg.SetActive(true);
        this.CombMsgLabel.text = argus;
        // Cancelling the earlier hide timer means each new combo message restarts the hide delay.
        CombMsgTimer.Cancel();
        vp_Timer.In(TankGame.BroadingDelta, () => { CombMsg.SetActive(false); }, CombMsgTimer);
    }

    public void ShowChart(int v)
    {
        // Formats the value through text id 144 into the chart label.
        ChartLabel.text = GetUIInfo(144, new object[] { v });
    }

    void OnUpdateBullet(int[] argus)
    {
        // Expects at least two values and shows them as "first/second", e.g. [12, 30] gives
        // "12/30". A shorter array throws.
        BulletLabel.text = string.Format("{0}/{1}", argus[0], argus[1]);
    }




    void OnShowMember (int argus)
    {
        // Unity's truthiness check skips the update while the label is unassigned or destroyed.
        if(MemberLabel)
        {
            this.MemberLabel.text = GetUIInfo(93, new object[] { argus });
        }
    }

    void OnShowWave(string argus)
    {
        // The wave text arrives preformatted and is wrapped with text id 91.
        this.WaveLabel.text = GetUIInfo(91, new object[] { argus });
    }

    /// <summary>
    /// Clears isStart and shows a 2-second popup chosen by the end state. Only Game_Exit also
    /// resets the panels through SetText; other states leave them as they are. Every state resets
    /// the wave label.
    /// </summary>
    void OnEndGame(GameState argus)
    {
        isStart = false;
        if (argus == GameState.Game_Success)
        {
            Singleton<ViewManager>.Instance.PopupView(this.GetUIInfo(66, new object[0]), 2f, false);
            // Only Game_Success spawns a celebration effect under UiEffectRoot.
            GameObject effect = ResourceManager.Instance.InstBundleRes(FileIdType.TankGame, "Effects/UI_Eff_lihua", true);
            effect.transform.SetParent(RootManager.Instance.UiEffectRoot, false);
        }
        else if (argus == GameState.Game_Player_Failure)
        {
            Singleton<ViewManager>.Instance.PopupView(this.GetUIInfo(145, new object[0]), 2f, false);
        }
        else if(argus == GameState.Game_Failure)
        {
            Singleton<ViewManager>.Instance.PopupView(this.GetUIInfo(68, new object[0]), 2f, false);
        }
        else if (argus == GameState.Game_Exit)
        {
            this.SetText();
            Singleton<ViewManager>.Instance.PopupView(this.GetUIInfo(69, new object[0]), 2f, false);
        }
        this.WaveLabel.text = GetUIInfo(91, new object[] { 0 + "/" + 0 });
    }

    public override void OpenView()
	{
        // Eighteen observers are registered before base.OpenView, and CloseView removes the same
        // set.
        Singleton<NotificationCenter_Val<TankHitPlayerInfo>>.Instance.RegisterObserver(NotifyType.PlayerBeHit,  this.OnPlayerBeHit);
        Singleton<NotificationCenter_Val<int>>.Instance.RegisterObserver(NotifyType.MonsterBeKilled, this.OnMonsterBeKilled);
        Singleton<NotificationCenter_Val<GameState>>.Instance.RegisterObserver(NotifyType.EndGame, this.OnEndGame);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.StartGame, this.OnStartGame);
        Singleton<NotificationCenter_Val<TankDiscoveryData>>.Instance.RegisterObserver(NotifyType.DiscoveryRoom,this.OnDiscoveryRoom);
        Singleton<NotificationCenter_Ref<string>>.Instance.RegisterObserver(NotifyType.ShowWave, this.OnShowWave);
        Singleton<NotificationCenter_Val<int>>.Instance.RegisterObserver(NotifyType.ShowMember, this.OnShowMember);
        Singleton<NotificationCenter_Ref<TankWinInfo[]>>.Instance.RegisterObserver(NotifyType.ShowGameResult, this.OnShowGameResult);
        Singleton<NotificationCenter_Ref<int[]>>.Instance.RegisterObserver(NotifyType.UpdateBullet, this.OnUpdateBullet);
        Singleton<NotificationCenter_Ref<TankPlayerHpData[]>>.Instance.RegisterObserver(NotifyType.ShowPlayerHp, this.OnShowPlayerHp);
        Singleton<NotificationCenter_Val<Vector2>>.Instance.RegisterObserver(NotifyType.ShakeZhunxin, this.OnShakeZhunxin);
        Singleton<NotificationCenter_Ref<string>>.Instance.RegisterObserver(NotifyType.TankCombKill, this.OnTankCombKill);
        Singleton<NotificationCenter_Val<ETankZhunxin>>.Instance.RegisterObserver(NotifyType.TankShowZhunxin, this.OnTankShowZhunxin);
        Singleton<NotificationCenter_Val<int>>.Instance.RegisterObserver(NotifyType.TankChangeRank, this.OnTankChangeRank);
        Singleton<NotificationCenter_Val<int>>.Instance.RegisterObserver(NotifyType.TankUpdateHp, this.OnTankUpdateHp);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.Huandan, this.OnHuandan);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.HuandanOk, this.OnHuandanOk);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.NoBullet, this.OnNoBullet);
		base.OpenView();
	}

    /// <summary>
    /// No bullets: both prompts are shown, while the Huandan widget is left as it was.
    /// </summary>
    void OnNoBullet()
    {
        meizidantixing.SetActive(true);
        Danjiatishi.SetActive(true);
    }

    /// <summary>
    /// Huandan starting: both prompts are hidden and the Huandan widget is shown.
    /// </summary>
    void OnHuandan()
    {
        meizidantixing.SetActive(false);
        Danjiatishi.SetActive(false);
        Huandan.SetActive(true);
    }

    void OnTankUpdateHp(int argus)
    {
        UpdateHp(argus);
    }

    void OnTankChangeRank(int argus)
    {
        // The sprite name is padded to two digits: 7 gives "07" and 12 gives "12". Negative values
        // are only prefixed, so -1 gives "0-1".
        RankIcon.spriteName = argus >= 10 ? argus + string.Empty : "0" + argus;
        SelfPlayerLabel.text = TankHelper.Junxian(argus);
    }

    /// <summary>
    /// Huandan finished: all three widgets are hidden.
    /// </summary>
    void OnHuandanOk()
    {
        Huandan.SetActive(false);
        meizidantixing.SetActive(false);
        Danjiatishi.SetActive(false);
    }
}
