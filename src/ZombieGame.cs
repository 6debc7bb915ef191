/*
 * Runs a networked zombie shooting round on top of ZombieGameBase. It finds its child roots on
 * wake, starts music and enemy spawning when a round starts, and stops audio, firing and enemies
 * when the round ends. Player state is read fresh each time by scanning PlayerRoot for
 * ZombiePlayerController children, and results reach players through each controller's Rpc calls.
 * Combo messages pass through a queue so that one is broadcast per BroadingDelta window, and
 * Update releases the next one. InitPlayerDic must create playerDic before AddPlayerDic runs, and
 * the name, HP and result broadcasts read it by indexer, so every player under PlayerRoot must
 * already be in it.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using BehaviorDesigner.Runtime;
using UnityEngine.Networking;

public class ZombieGame : ZombieGameBase
{
    /// <summary>
    /// Seconds, measured on Time.time, that one combo broadcast holds before Update lets the next
    /// queued one go out.
    /// </summary>
    public static readonly float BroadingDelta = 3f;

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

    private bool isDaojishi;

    /// <summary>
    /// Pending ZombieComboMsg items, created in OnStartGame. It is non-generic, so readers cast on
    /// Dequeue.
    /// </summary>
    private Queue combMsgQueue;

    /// <summary>
    /// Set by BroadCombMsg together with broadingTime and cleared by Update once BroadingDelta has
    /// passed.
    /// </summary>
    private bool isBroading;

    private float broadingTime;

    /// <summary>
    /// True while the fire key is held, and Update then calls Player.CmdFire every frame.
    /// </summary>
    private bool isShooting;

    public bool IsDaojishi
    {
        get
        {
            return isDaojishi;
        }
    }

    /// <summary>
    /// Maps a player's netId value to the display name assigned by GetPlayerName.
    /// </summary>
    private Dictionary<uint, string> playerDic;

    /// <summary>
    /// Built lazily by GetPlayerName with MaxPlayerNum entries and kept for the object's life.
    /// </summary>
    private string[] playerNameArr;
    private const uint MaxPlayerNum = 20;

    protected override void AwakeHandle()
    {
        base.AwakeHandle();

        // Find with a plain name searches direct children only, so each field is null if that
        // child is missing or renamed.
        EffectRoot = this.transform.Find("EffectRoot");
        EnemyRoot = this.transform.Find("EnemyRoot");
        EnemySpawn = this.transform.Find("EnemySpawn");
        PlayerRoot = this.transform.Find("PlayerRoot");
        NetworkManager = this.transform.Find("Network Manager");
        Broadcaster = this.transform.Find("Broadcaster");
        PlayerSpawn = this.transform.Find("PlayerSpawn");
    }

    void Start()
    {
    }

    //获取本地主角
    public ZombiePlayerController Player
    {
        get
        {
            // Rescans PlayerRoot on every access and returns the first controller owned by this
            // client, or null when none is local.
            ZombiePlayerController player = null;
            ZombiePlayerController[] mZombiePlayerControllerArr = PlayerRoot.GetComponentsInChildren<ZombiePlayerController>();
            for (int i = 0; i < mZombiePlayerControllerArr.Length; i++)
            {
                if (mZombiePlayerControllerArr[i].isLocalPlayer)
                {
                    player = mZombiePlayerControllerArr[i];
                    break;
                }
            }
            return player;
        }
    }

    /// <summary>
    /// Linear search of PlayerRoot's controllers by network id. It returns null when no child
    /// matches.
    /// </summary>
    public ZombiePlayerController GetPlayerByNetId(NetworkInstanceId netId)
    {
        ZombiePlayerController[] mZombiePlayerControllerArr = PlayerRoot.GetComponentsInChildren<ZombiePlayerController>();
        for (int i = 0; i < mZombiePlayerControllerArr.Length; i++)
        {
            if (mZombiePlayerControllerArr[i].netId == netId)
            {
                return mZombiePlayerControllerArr[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The base sets isStart and resets combos, then music fades in, enemies are generated and the
    /// combo queue is created, so combos can only be queued after this runs.
    /// </summary>
    protected override void OnStartGame()
    {
        base.OnStartGame();

        SoundManager.Instance.OnPlayBGMFadeIn("Zombie_bg", 1, true);

        ShowDaojishi();

        EnemySpawn.GetComponent<ZombieEnemySpawn>().Generate();

        combMsgQueue = new Queue();

        Debug.Log("OnStartGame...");
    }

    void ShowDaojishi()
    {
    }

    /// <summary>
    /// The base clears isStart, which stops Update's broadcast and auto-fire work. Time scale is
    /// restored in case the round ended while paused, then the member count is reset and audio and
    /// firing stop.
    /// </summary>
    protected override void OnEndGame()
    {
        base.OnEndGame();
        Time.timeScale = 1;


        Singleton<ZombieModel>.Instance.Member = 0;

        if (SoundManager.Instance)
        {
            SoundManager.Instance.StopAllAudioSource();
        }

        CmdStopFire();
    }

    /// <summary>
    /// Adds four observers on top of the base's start and key handlers. OnDisable removes the same
    /// four, so the two lists must stay in step.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.EndDaojishi, OnEndDaojishi);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.NextGate, OnNextGate);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.ExitGame, OnExitGame);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.SwitchWeapon, OnSwitchWeapon);
    }

    /// <summary>
    /// Cycles the local player's weapon. With 3 entries in WeaponDatas, id 2 gives next 3, which is
    /// out of range, so it wraps to 0.
    /// </summary>
    void OnSwitchWeapon()
    {
        //切换武器

        int nextWeaponId = Player.WeaponId + 1;

        if (nextWeaponId >= Player.ZombieWeaponMgr.WeaponDatas.Length)
        {
            Player.WeaponId = 0;
        }
        else
        {
            Player.WeaponId = nextWeaponId;
        }
    }

    /// <summary>
    /// Sets isStart again so firing, Update and key input resume for the next stage.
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
    }

    public void BeginDaojishi()
    {
    }

    /// <summary>
    /// Reports Game_Exit to EndGame listeners, destroys all spawned enemies, then runs the
    /// round-end cleanup.
    /// </summary>
    void OnExitGame()
    {

        Singleton<NotificationCenter_Val<GameState>>.Instance.ExecuteRegisteredFunc(NotifyType.EndGame, GameState.Game_Exit);

        NGUITools.DestroyChildren(EnemyRoot);

        OnEndGame();

    }

    /// <summary>
    /// Reports a player failure before the round-end cleanup. Unlike OnExitGame, it leaves the
    /// enemies in place.
    /// </summary>
    public void LostGame()
    {

        Singleton<NotificationCenter_Val<GameState>>.Instance.ExecuteRegisteredFunc(NotifyType.EndGame, GameState.Game_Player_Failure);

        OnEndGame();

    }

    /// <summary>
    /// Sums killZombieCount over every controller under PlayerRoot, giving 0 when there are none.
    /// </summary>
    public int GetAllPlayerKillCount()
    {
        ZombiePlayerController[] mZombiePlayerControllerArr = PlayerRoot.GetComponentsInChildren<ZombiePlayerController>();

        int count = 0;
        for (int i = 0; i < mZombiePlayerControllerArr.Length; i++)
        {
            count += mZombiePlayerControllerArr[i].killZombieCount;
        }
        return count;
    }

    public bool AllPlayerBeKilled()
    {
        ZombiePlayerController[] mZombiePlayerControllerArr = PlayerRoot.GetComponentsInChildren<ZombiePlayerController>();

        int zhishenCount = 0;
        for (int i = 0; i < mZombiePlayerControllerArr.Length; i++)
        {
            if (mZombiePlayerControllerArr[i].GetComponent<ZombieHealth>().IsDie)
            {

                zhishenCount ++;
            }
        }

        // True only when every controller's ZombieHealth reports IsDie. With no players both
        // counts are 0, so it also returns true.
        return mZombiePlayerControllerArr.Length == zhishenCount;
    }

    /// <summary>
    /// Every message is queued first. If nothing is on air it is taken straight back out, so the
    /// queue only holds messages waiting behind an active broadcast.
    /// </summary>
    public void ShowComboMsg(uint netId, ZombieCombData data)
    {
        Debug.Log("广播连杀 ShowComboMsg###" + data.Content);
        combMsgQueue.Enqueue(new ZombieComboMsg { NetId = netId, Data = data });
        
        if (!isBroading)
        {
            Debug.Log("广播连杀 ShowComboMsg");
            BroadCombMsg((ZombieComboMsg)combMsgQueue.Dequeue());
        }
    }

    public override void PressKey2()
    {
        Player.Huandan();
    }

    void BroadCombMsg(ZombieComboMsg msg)
    {
        // Keeps a second message from overlapping the current window. Callers only dequeue while
        // isBroading is false.
        if (isBroading)
        {
            return;
        }

        // Starts the BroadingDelta window that Update checks. The sender's name is looked up in
        // playerDic, and the same message goes to each player's RPC.
        isBroading = true;
        broadingTime = Time.time;

        ZombiePlayerController[] mZombiePlayerControllerArr = PlayerRoot.GetComponentsInChildren<ZombiePlayerController>();

        for (int i = 0; i < mZombiePlayerControllerArr.Length; i++)
        {
            mZombiePlayerControllerArr[i].CallRpcBroadCombMessage(playerDic[msg.NetId], msg.Data);
        }
    }

    /// <summary>
    /// Builds one entry per player with netId, name and kill count, sorts the entries by kills and
    /// sends the full table to every player together with the win flag.
    /// </summary>
    public void ShowGameResult(bool isWin)
    {
        ZombiePlayerController[] mZombiePlayerControllerArr = PlayerRoot.GetComponentsInChildren<ZombiePlayerController>();

        ZombieWinInfo[] infoArr = new ZombieWinInfo[mZombiePlayerControllerArr.Length];
        {
            ZombieWinInfo info;
            for (int i = 0; i < mZombiePlayerControllerArr.Length; i++)
            {
                info = new ZombieWinInfo();
                info.NetId = mZombiePlayerControllerArr[i].netId.Value;
                info.Name = playerDic[info.NetId];
                info.KillCount = mZombiePlayerControllerArr[i].killZombieCount;

                infoArr[i] = info;
            }
        }
        // Bubble sort with the highest KillCount first. The strict < leaves equal counts in scan
        // order, so kills 3, 7, 5 end as 7, 5, 3.
        for (int i = 0; i < infoArr.Length; i++)
        {
            for (int j = 0; j < infoArr.Length - i - 1; j++)
            {
                if (infoArr[j].KillCount < infoArr[j + 1].KillCount)
                {
                    ZombieWinInfo temp = infoArr[j];
                    infoArr[j] = infoArr[j + 1];
                    infoArr[j + 1] = temp;

                }
            }
        }



        for (int i = 0; i < mZombiePlayerControllerArr.Length; i++)
        {
            mZombiePlayerControllerArr[i].CallRpcGameEnd(infoArr);
            mZombiePlayerControllerArr[i].NetworkIsWin = isWin;
        }


        // Listeners hear the outcome before OnEndGame clears isStart, and enemies are destroyed
        // last.
        Singleton<NotificationCenter_Val<GameState>>.Instance.ExecuteRegisteredFunc(NotifyType.EndGame, isWin ? GameState.Game_Success : GameState.Game_Player_Failure);

        OnEndGame();

        NGUITools.DestroyChildren(EnemyRoot);
    }

    public void ShowPlayerHp()
    {
        ZombiePlayerController[] mZombiePlayerControllerArr = PlayerRoot.GetComponentsInChildren<ZombiePlayerController>();

        // Only the first four controllers in hierarchy order are used. With 6 players, 4 entries
        // are built, and players 5 and 6 neither appear in the table nor receive it.
        ZombiePlayerHpData[] dataArr = new ZombiePlayerHpData[mZombiePlayerControllerArr.Length >= 4 ? 4 : mZombiePlayerControllerArr.Length];

        int i;
        ZombiePlayerHpData data;
        int showLenth = mZombiePlayerControllerArr.Length >= 4 ? 4 : mZombiePlayerControllerArr.Length;
        for (i = 0; i < showLenth; i++)
        {
            data = new ZombiePlayerHpData();
            data.NetId = mZombiePlayerControllerArr[i].netId.Value;
            data.Name = playerDic[data.NetId];
            data.Hp = mZombiePlayerControllerArr[i].GetComponent<ZombieHealth>().currentHealth;
            data.MaxHp = mZombiePlayerControllerArr[i].GetComponent<ZombieHealth>().MaxHealth;

            dataArr[i] = data;
        }

        // Bubble sort by current Hp with the highest first. Equal Hp values keep their order.
        for (i = 0; i < dataArr.Length; i++)
        {
            for (int j = 0; j < dataArr.Length - i-1; j ++)
            {
                if(dataArr[j].Hp<dataArr[j+1].Hp)
                {
                    ZombiePlayerHpData temp = dataArr[j];
                    dataArr[j] = dataArr[j+1];
                    dataArr[j + 1] = temp;

                }
            }
        }

        for ( i = 0; i < showLenth; i++)
        {
            mZombiePlayerControllerArr[i].CallRpcPlayerHpInfo(dataArr);
        }
    }

    void OnEndDaojishi()
    {
        isDaojishi = false;
    }

    /// <summary>
    /// Time.timeScale 0 also stops Time.time, so a running combo broadcast window does not elapse
    /// while paused, even though Update keeps running.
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

    protected override void PressKey8()
    {
        // The key only raises SwitchWeapon. The weapon change happens in OnSwitchWeapon through
        // the notification center.
        Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.SwitchWeapon);
    }

    public void ShakeCamera(int id = 5010)
    {
    }

    protected override void CmdFire()
    {
        // Ignored before a round starts or after it ends. Otherwise it fires once now and marks
        // the button as held so Update keeps firing.
        if (!isStart)
            return;

        Player.CmdFire();

        isShooting = true;
    }

    protected override void CmdStopFire()
    {
        // Also called from OnEndGame, so held fire ends with the round.
        Player.CmdStopFire();
        isShooting = false;
    }

    void Update()
    {
        // Both steps run only during a round. The first releases the next combo message once
        // BroadingDelta has passed: with broadingTime 10 and a delta of 3, at Time.time 13 or
        // later. The second repeats fire while the key is held.
        if (isStart)
        {
            if (isBroading && Time.time - broadingTime >= BroadingDelta)
            {
                isBroading = false;

                if (combMsgQueue.Count > 0)
                {
                    Debug.Log("广播连杀 Update");
                    BroadCombMsg((ZombieComboMsg)combMsgQueue.Dequeue());
                }
            }

            if (isShooting)
            {
                Player.CmdFire();
            }
        }
    }

    protected override void OnDestroyHandler()
    {
    }

    #region 玩家的姓名
    /// <summary>
    /// Must run before AddPlayerDic or any method that reads playerDic. Calling it again drops all
    /// assigned names.
    /// </summary>
    public void InitPlayerDic()
    {
        playerDic = new Dictionary<uint, string>();
    }
    //新用户登录 添加到名单
    public void AddPlayerDic(uint netId)
    {
        // A netId that is already present keeps its name, and no refresh is sent.
        if (!playerDic.ContainsKey(netId))
        {
            string playerName = GetPlayerName();

            Debug.Log(netId + "##############" + playerName);

            playerDic.Add(netId, playerName);

            // Resends every player's name so that existing clients also learn the new one.
            ShowPlayerName();
        }
    }
    //玩家的姓名
    public void ShowPlayerName()
    {
        ZombiePlayerController[] playerArr = PlayerRoot.GetComponentsInChildren<ZombiePlayerController>();

        for (int i = 0; i < playerArr.Length; i++)
        {
            uint netId = playerArr[i].netId.Value;

            Debug.Log(netId + "$$$$$$$$$$$" + playerDic[netId]);

            // Each controller receives its own netId and name through its RPC.
            playerArr[i].CallRpcShowPlayerName(netId, playerDic[netId]);
        }
    }

    //生成玩家姓名
    string GetPlayerName()
    {
        if (playerNameArr == null)
        {
            // Filled on first use. Entries 0 to 3 are four separate UI texts (ids 95 to 98), and
            // entries 4 to 19 share text 99 plus a number from 1 to 16.
            playerNameArr = new string[MaxPlayerNum];
            ZombieGateData gateCfg = MonoSingleton<ConfigManager>.Instance.ZombieGateTable.Datas[Singleton<ZombieModel>.Instance.CurrGate - 1];

            //前四个名字是特殊的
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

        //第一个名字固定
        if (playerDic.Count == 0)
        {
            return playerNameArr[0];
        }

        // Returns the first name in table order that no one holds, so names freed by
        // RemovePlayerDic are reused lowest first. If all 20 are taken, the loop ends on the last
        // entry.
        for (int i = 0; i < MaxPlayerNum; i++)
        {
            playerName = playerNameArr[i];

            bool have = false;

            foreach (KeyValuePair<uint, string> pair in playerDic)
            {
                if (pair.Value == playerName)
                {
                    have = true;
                    break;
                }
            }

            if (!have)
            {
                break;
            }
        }

        return playerName;
    }

    public void RemovePlayerDic(uint netId)
    {
        // Frees the name for reuse by GetPlayerName. Unknown ids are ignored.
        if (playerDic.ContainsKey(netId))
        {
            playerDic.Remove(netId);
        }
    }
    #endregion
}
