/*
 * Runs a tank round on top of TankGameBase: it finds its child roots, subscribes to notifications,
 * and keeps the state of each round. Combo kill messages wait in a queue and go out one at a time,
 * each held for BroadingDelta seconds, which Update measures. Most reports collect every
 * TankPlayerController under PlayerRoot, build an array, often bubble-sort it in descending order,
 * and pass it to each player's Rpc or Cmd call. Firing is held: CmdFire sets isShooting and Update
 * fires again each frame until CmdStopFire. InitPlayerDic must run before names are added, and
 * OnStartGame must create the combo queue before ShowComboMsg or Update uses it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public class TankGame : TankGameBase
{
    [HideInInspector]
    public Transform EffectRoot;
    [HideInInspector]
    public Transform EnemyRoot;
    [HideInInspector]
    public Transform PlayerRoot;
    [HideInInspector]
    public Transform EnemySpawn;
    [HideInInspector]
    public Transform NetworkManager;
    [HideInInspector]
    public Transform Broadcaster;
    [HideInInspector]
    public Transform PlayerSpawn;
    /// <summary>
    /// Seconds a combo broadcast stays on screen before the next queued one may go out.
    /// </summary>
    public static readonly float BroadingDelta = 3.0f;
    /// <summary>
    /// Read through IsDaojishi and cleared by the EndDaojishi notification.
    /// </summary>
    private bool isDaojishi;
    /// <summary>
    /// Created in OnStartGame. It holds TankComboMsg items waiting while another one is shown.
    /// </summary>
    private Queue combMsgQueue;
    /// <summary>
    /// True from BroadCombMsg until Update sees BroadingDelta seconds pass after broadingTime.
    /// </summary>
    private bool isBroading;
    private float broadingTime;
    public ETankGroup Group;
    /// <summary>
    /// Set by CmdFire and cleared by CmdStopFire. While it is true, Update fires every frame.
    /// </summary>
    private bool isShooting;
    /// <summary>
    /// 玩家数据,netid:player
    /// </summary>
    private Dictionary<uint, string> playerDic;
    /// <summary>
    /// Built once by GetPlayerName with MaxPlayerNum display names.
    /// </summary>
    private string[] playerNameArr;
    private const uint MaxPlayerNum = 20;
    /// <summary>
    /// Find matches exact child names, including the space in "Network Manager". It returns null
    /// when a child is missing.
    /// </summary>
    protected override void AwakeHandle()
    {
        base.AwakeHandle();
        EffectRoot = transform.Find("EffectRoot");
        EnemyRoot = transform.Find("EnemyRoot");
        EnemySpawn = transform.Find("EnemySpawn");
        PlayerRoot = transform.Find("PlayerRoot");
        NetworkManager = transform.Find("Network Manager");
        Broadcaster = transform.Find("Broadcaster");
        PlayerSpawn = transform.Find("PlayerSpawn");
    }
    
    // Use this for initialization
    void Start()
    {
        
    }

    public bool IsDaojishi
    {
        get { return isDaojishi; }
    }

    /// <summary>
    /// Compares against this game's own Group field.
    /// </summary>
    public bool IsSameGroup(ETankGroup group)
    {
        return group == Group;
    }

    /// <summary>
    /// A netId with no matching player keeps the default Own. Two unknown ids therefore compare
    /// equal, and so does an unknown id against a player in Own.
    /// </summary>
    public bool IsSameGroupBy(uint netid1, uint netid2)
    {
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();
        ETankGroup g1 = ETankGroup.Own;
        ETankGroup g2 = ETankGroup.Own;
        for (int i = 0; i < playerArr.Length; i++)
        {
            if (playerArr[i].netId.Value == netid1)
            {
                g1 = playerArr[i].group;
            }
            if (playerArr[i].netId.Value == netid2)
            {
                g2 = playerArr[i].group;
            }
        }

        return g1 == g2;
    }

    /// <summary>
    /// Scans PlayerRoot on each read and returns the first local player, or null when there is
    /// none.
    /// </summary>
    public TankPlayerController Player
    {
        get
        {
            TankPlayerController player = null;
            TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();

            for (int i = 0; i < playerArr.Length; i++)
            {
                if (playerArr[i].isLocalPlayer)
                {
                    player = playerArr[i];
                    break;
                }
            }
            
            return player;
        }
    }

    /// <summary>
    /// Returns null when no player under PlayerRoot has this netId.
    /// </summary>
    public TankPlayerController GetPlayerByNetId(NetworkInstanceId netId)
    {
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();

        for (int i = 0; i < playerArr.Length; i++)
        {
            if (playerArr[i].netId == netId)
            {
                return playerArr[i];
            }
        }
        
        return null;
    }

    /// <summary>
    /// Spawns enemies first, then replaces the combo queue, which drops any messages still waiting.
    /// </summary>
    protected override void OnStartGame()
    {
        base.OnStartGame();
        
        EnemySpawn.GetComponent<TankEnemySpawn>().Generate();

        combMsgQueue = new Queue();

        Debug.Log("OnStartGame...");
    }

    /// <summary>
    /// Puts the time scale back to 1 in case the game was paused. It also clears the member count,
    /// stops all audio and ends held fire.
    /// </summary>
    protected override void OnEndGame()
    {
        base.OnEndGame();
        Time.timeScale = 1;
        
        Singleton<TankModel>.Instance.Member = 0;

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.StopAllAudioSource();
        }
        CmdStopFire();
    }

    /// <summary>
    /// Adds this game's notifications on top of the ones the base registers. OnDisable removes the
    /// same set.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.EndDaojishi, OnEndDaojishi);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.NextGate, OnNextGate);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.ExitGame, OnExitGame);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.SwitchWeapon, OnSwitchWeapon);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.TankCannonAim, OnTankCannonAim);
    }

    void OnTankCannonAim()
    {
        PressKey7();
    }

    /// <summary>
    /// Weapon ids count up from ETankWeaponType.Cannon and wrap to the first weapon table row. For
    /// example, with 3 weapon datas the ids are Cannon to Cannon+2; from Cannon+2 the next id gives
    /// offset 3, which is 3 or more, so it wraps.
    /// </summary>
    void OnSwitchWeapon()
    {
        int weaponId = Player.WeaponId + 1;
        if (weaponId - (int)ETankWeaponType.Cannon >= Player.TankWeaponMgr.WeaponDatas.Length)
        {
            Player.WeaponId = MonoSingleton<ConfigManager>.Instance.TankWeaponTable.Datas[0].WeaponId;
        }
        else
        {
            Player.WeaponId = weaponId;
        }
    }

    /// <summary>
    /// Only reopens isStart and skips the resets in OnStartGame.
    /// </summary>
    void OnNextGate()
    {
        isStart = true;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.EndDaojishi, OnEndDaojishi);
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.NextGate, OnNextGate);
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.ExitGame, OnExitGame);
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.SwitchWeapon, OnSwitchWeapon);
        Singleton<NotificationCenterNoArg>.Instance.UnregisterObserver(NotifyType.TankCannonAim, OnTankCannonAim);
    }

    public void BeginDaojishi()
    {
    }

    /// <summary>
    /// Reports the exit, clears the enemies, then runs the full end-of-game cleanup.
    /// </summary>
    void OnExitGame()
    {
        Singleton<NotificationCenter_Val<GameState>>.Instance.ExecuteRegisteredFunc(NotifyType.EndGame, GameState.Game_Exit);
        NGUITools.DestroyChildren(EnemyRoot);
        OnEndGame();
    }


    /// <summary>
    /// Calls base.OnEndGame, so TankGame's own cleanup (time scale, member count, audio) is skipped
    /// and fire is stopped here instead. Invoke finds RestartGame by its name string, so renaming
    /// that method breaks the restart.
    /// </summary>
    public void LostGame()
    {
        Singleton<NotificationCenter_Val<GameState>>.Instance.ExecuteRegisteredFunc(NotifyType.EndGame, GameState.Game_Player_Failure);     
        base.OnEndGame();
        CmdStopFire();
        Invoke("RestartGame", 5.0f);
    }

    /// <summary>
    /// Resets the model, the local player and the view, then uses base.OnStartGame. No new enemies
    /// are spawned and the combo queue is kept.
    /// </summary>
    void RestartGame()
    {
        Singleton<TankModel>.Instance.InitData();
        Player.RestartGame();
        (Singleton<ViewManager>.Instance.GetView(ViewType.TankView) as TankView).RestartGame();
        base.OnStartGame();
    }
    
    /// <summary>
    /// Adds up killTankCount across every player under PlayerRoot.
    /// </summary>
    public int GetAllPlayerKillCount()
    {
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();

        int killCount = 0;

        for (int i = 0; i < playerArr.Length; i++)
        {
            killCount += playerArr[i].killTankCount;
        }
        return killCount;
    }

    /// <summary>
    /// Returns true when the dead count equals the player count, and so also when there are no
    /// players (0 == 0).
    /// </summary>
    public bool AllPlayerBeKilled()
    {
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();

        int beKilledNum = 0;

        for (int i = 0; i < playerArr.Length; i++)
        {
            if (playerArr[i].GetComponent<TankHealth>().IsDie)
            {
                beKilledNum++;
            }
        }

        return playerArr.Length == beKilledNum;
    }

    /// <summary>
    /// Queues the message, then sends it at once if nothing is showing. Otherwise Update sends it
    /// once the current broadcast has run BroadingDelta seconds.
    /// </summary>
    public void ShowComboMsg(uint netId, TankCombData data)
    {
        Debug.Log("广播连杀 ShowComboMsg###" + data.Content);
        combMsgQueue.Enqueue(new TankComboMsg() { NetId = netId, Data = data });

        if (!isBroading)
        {
            Debug.Log("广播连杀 ShowComboMsg");
            BroadCombMsg((TankComboMsg)combMsgQueue.Dequeue());
            
        }
        
    }

    /// <summary>
    /// Sends the kill tip through each player's Rpc call.
    /// </summary>
    public void KillOppoPlayerMsg(ETankGroup group1, uint netId1, ETankGroup group2, uint netId2)
    {
        Debug.Log("{0}击杀对手玩家 KillOppoPlayerMsg###");
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();

        for (int i = 0; i < playerArr.Length; i++)
        {
            playerArr[i].CallRpcKillOppoPlayerTips(group1, netId1, group2, netId2);
        }
    }

    /// <summary>
    /// Each player is asked to send the group update through its own Cmd call.
    /// </summary>
    public void UpdateGroup(ETankGroup group, uint netId)
    {
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();

        for (int i = 0; i < playerArr.Length; i++)
        {
            playerArr[i].CallCmdUpdateGroup(group, netId);
        }
    }

    /// <summary>
    /// Each player is asked to send the rank update through its own Cmd call.
    /// </summary>
    public void UpdateRank(int rank, uint netId)
    {
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();

        for (int i = 0; i < playerArr.Length; i++)
        {
            playerArr[i].CallCmdUpdateRank(rank, netId);
        }
    }

    /// <summary>
    /// Placing holds the player's score, not a rank. The bubble sort orders by score, highest
    /// first, so scores [3,7,5] become [7,5,3]. Every player then receives the whole sorted list.
    /// </summary>
    public void ShowPlayerSocre()
    {
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();
        TankChartInfo[] charts = new TankChartInfo[playerArr.Length];

        TankChartInfo chart;
        for (int i = 0; i < playerArr.Length; i++)
        {
            chart = new TankChartInfo();
            chart.NetId = playerArr[i].netId.Value;
            chart.Placing = playerArr[i].currScore;
            charts[i] = chart;
        }

        for (int i = 0; i < charts.Length; i++)
        {
            for (int j = 0; j < charts.Length - i - 1; j++)
            {
                if (charts[j].Placing<charts[j+1].Placing)
                {
                    TankChartInfo temp = charts[j];
                    charts[j] = charts[j + 1];
                    charts[j + 1] = temp;
                }
            }
        }

        for (int i = 0; i < playerArr.Length; i++)
        {
            playerArr[i].CallRpcShowPlayerChart(charts);
        }
    }

    /// <summary>
    /// Sends the join tip through each player's Rpc call.
    /// </summary>
    public void BroadPlayerJoinMsg(ETankGroup group, uint netId)
    {
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();

        for (int i = 0; i < playerArr.Length; i++)
        {
            playerArr[i].CallRpcPlayerJoinTips(group, netId);
        }
    }

    /// <summary>
    /// Records the start time that Update uses to time the broadcast. The dictionary indexer throws
    /// KeyNotFoundException if msg.NetId was never added through AddPlayerDic.
    /// </summary>
    private void BroadCombMsg(TankComboMsg msg)
    {
        if (isBroading)
        {
            return;
        }
        isBroading = true;
        broadingTime = Time.time;

        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();

        for (int i = 0; i < playerArr.Length; i++)
        {
            playerArr[i].CallRpcBroadCombMessage(playerDic[msg.NetId], msg.Data);
        }
    }

    /// <summary>
    /// Builds the result list from playerDic names and kill counts, sorted by kills, highest first.
    /// Each player gets the list and the isWin flag. Then the EndGame notice goes out, the round
    /// ends, and the enemies are cleared.
    /// </summary>
    public void ShowGameResult(bool isWin)
    { 
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();
        TankWinInfo[] infos = new TankWinInfo[playerArr.Length];


        TankWinInfo info;
        for (int i = 0; i < playerArr.Length; i++)
        {
            info = new TankWinInfo();
            info.NetId = playerArr[i].netId.Value;
            info.Name = playerDic[info.NetId];
            info.KillCount = playerArr[i].killTankCount;
            infos[i] = info;
        }

        for (int i = 0; i < infos.Length; i++)
        {
            for (int j = 0; j < infos.Length - i - 1; j++)
            {
                if (infos[j].KillCount < infos[j + 1].KillCount)
                {
                    TankWinInfo temp = infos[j];
                    infos[j] = infos[j + 1];
                    infos[j+1] = temp;
                }
            }
        }

        for (int i = 0; i < playerArr.Length; i++)
        {
            playerArr[i].CallRpcGameEnd(infos);
            playerArr[i].NetworkIsWin = isWin;
        }
        
        Singleton<NotificationCenter_Val<GameState>>.Instance.ExecuteRegisteredFunc(NotifyType.EndGame, isWin?GameState.Game_Success:GameState.Game_Player_Failure);
        OnEndGame();
        NGUITools.DestroyChildren(EnemyRoot);
    }

    /// <summary>
    /// Names here come from TankHelper, not from playerDic.
    /// </summary>
    public void ShowPlayerHp()
    {
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();

        // At most four players are reported.
        int count = playerArr.Length >= 4 ? 4 : playerArr.Length;
        // The first count players are taken in PlayerRoot child order before sorting, so a fifth
        // or later player is left out regardless of health.
        TankPlayerHpData[] hps = new TankPlayerHpData[count];

        TankPlayerHpData hp;
        for (int i = 0; i < count; i++)
        {
            hp = new TankPlayerHpData();
            hp.NetId = playerArr[i].netId.Value;
            hp.Name = TankHelper.PlayerName(playerArr[i].Group, playerArr[i].netId.Value);
            hp.Hp = playerArr[i].GetComponent<TankHealth>().currentHealth;
            hp.MaxHp = playerArr[i].GetComponent<TankHealth>().MaxHealth;
            hps[i] = hp;
        }

        // Sorted by current health, highest first. Only the players included above receive the
        // list.
        for (int i = 0; i < hps.Length; i++)
        {
            for (int j = 0; j < hps.Length - i - 1; j++)
            {
                if (hps[j].Hp < hps[j + 1].Hp)
                {
                    TankPlayerHpData temp = hps[j];
                    hps[j] = hps[j + 1];
                    hps[j + 1] = temp;
                }
            }
        }

        for (int i = 0; i < count; i++)
        {
            playerArr[i].CallRpcPlayerHpInfo(hps);
        }
    }

    void OnEndDaojishi()
    {
        isDaojishi = false;
    }

    /// <summary>
    /// A time scale of 0 also freezes Time.time and FixedUpdate, so the combo timing and tank
    /// movement both wait during the pause.
    /// </summary>
    protected override void OnPauseGame(bool isPause)
    {
        base.OnPauseGame(isPause);
        if (isPause)
        {
            Debug.Log("暂停游戏");
            Time.timeScale = 0;
        }
        else
        {
            Debug.Log("继续游戏");
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Weapon switching on Key8 is left to the tank view.
    /// </summary>
    protected override void PressKey8()
    {
        base.PressKey8();
        (Singleton<ViewManager>.Instance.GetView(ViewType.TankView) as TankView).SwitchWeapon();
    }

    protected override void PressKey7()
    {
        base.PressKey7();
        Player.SetAimCam();
    }
    
    public override void PressKey2()
    {
        base.PressKey2();
        Player.Huandan();
    }

    public void ShakeCamera(int id = 5010)
    {
    }

    /// <summary>
    /// Ignored unless a round is running. This fires one shot now, and Update repeats it while
    /// isShooting stays true.
    /// </summary>
    protected override void CmdFire()
    {
        if (!isStart) return;
        Player.CmdFire();
        isShooting = true;
    }

    /// <summary>
    /// Clearing isShooting ends the repeat fire that Update keeps up while the trigger is held.
    /// </summary>
    protected override void CmdStopFire()
    {
        Player.CmdStopFire();
        
        isShooting = false;
    }

    /// <summary>
    /// Example: if a broadcast started at Time.time 10, the next queued message goes out on the
    /// first frame at 13 or later.
    /// </summary>
    void Update()
    {
        if (isStart)
        {
            if (isBroading && Time.time - broadingTime >= BroadingDelta)
            {
                isBroading = false;
                if (combMsgQueue.Count > 0)
                {
                    Debug.Log("广播连杀 Update");
                    BroadCombMsg((TankComboMsg)combMsgQueue.Dequeue());
                }
            }

            // Player.CmdFire is called once per frame while the trigger is held.
            if (isShooting)
            {
                Player.CmdFire();
            }
        }
    }

    protected override void OnDestroyHandler()
    {
    }

    /// <summary>
    /// Replaces the dictionary. AddPlayerDic, ShowPlayerName and the lookups by name all need it to
    /// exist.
    /// </summary>
    public void InitPlayerDic()
    {
        playerDic = new Dictionary<uint, string>();
    }

    /// <summary>
    /// A netId that is already known is ignored. A new one takes the first free name, and then
    /// every player's name is sent out again.
    /// </summary>
    public void AddPlayerDic(uint netId)
    {
        if (!playerDic.ContainsKey(netId))
        {
            string playerName = GetPlayerName();
            Debug.Log(netId + "##############" + playerName);
            playerDic.Add(netId, playerName);
            ShowPlayerName();
        }
    }

    /// <summary>
    /// Every player under PlayerRoot must already be in playerDic, or the indexer throws.
    /// </summary>
    public void ShowPlayerName()
    {
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();

        for (int i = 0; i < playerArr.Length; i++)
        {
            uint netId = playerArr[i].netId.Value;
            Debug.Log(netId+"$$$$$$$$$$$"+playerDic[netId]);
            playerArr[i].CallRpcShowPlayerName(netId, playerDic[netId]);
        }
    }

    /// <summary>
    /// Each player is asked to forward the health update through its Cmd call.
    /// </summary>
    public void UpdateHpByNetid(uint netId)
    {
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();

        for (int i = 0; i < playerArr.Length; i++)
        {
            playerArr[i].CallCmdUpdateHpByNetid(netId);
        }
    }

    /// <summary>
    /// Sends the health update through each player's Rpc call.
    /// </summary>
    public void UpdateHpByNetid1(uint netId)
    {
        TankPlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<TankPlayerController>();

        for (int i = 0; i < playerArr.Length; i++)
        {
            playerArr[i].CallRpcUpdateHpByNetid(netId);
        }
    }
    
    /// <summary>
    /// On first use it fills the table: slots 0–3 come from UI texts 95–98, and slots 4–19 use UI
    /// text 99 followed by 1 to 16, so slot 4 is text 99 plus "1". It returns slot 0 when the
    /// dictionary is empty. Otherwise it returns the first name not in use, or the last slot's name
    /// when all 20 are taken.
    /// </summary>
    string GetPlayerName()
    {
        if (playerNameArr == null)
        {
            playerNameArr = new string[MaxPlayerNum];

            var playerData = MonoSingleton<ConfigManager>.Instance.TankPlayerTable.Datas[0];
            
            for (int i = 0; i < 4; i++)
            { 
                playerNameArr[i] = MultiLangHelper.GetUIInfo(95 + i);
            }
            for (int i = 4; i < MaxPlayerNum; i++)
            {
                playerNameArr[i] = MultiLangHelper.GetUIInfo(99) + (i - 3);
            }
		}
		
		 
		string playerName = "player";
		
		if (playerDic.Count == 0)
		{
			return playerNameArr[0];
		}
		
		for (int i = 0; i < MaxPlayerNum; i++)
		{
			playerName = playerNameArr[i];
			bool nameDirty = false;
			
			foreach (var item in playerDic)
			{
				if (item.Value == playerName)
				{
					nameDirty = true;
					break;
				}
			}
			
			if (!nameDirty)
			{
				break;
			}
		}
		
		return playerName;
    }

    /// <summary>
    /// Removing the entry frees that name for the next call to GetPlayerName.
    /// </summary>
    public void RemovePlayerDic(uint netId)
    {
        if (playerDic.ContainsKey(netId))
        {
            playerDic.Remove(netId);
        }
    }
}
