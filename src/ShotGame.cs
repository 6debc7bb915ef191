/*
 * Runs the shot game on top of ShotGameBase. It looks up its child roots and starts the enemy
 * spawner when the game starts. Players under PlayerRoot are scanned for the local player, score
 * totals, the death check, and the result and HP broadcasts. Fire input from the base class
 * becomes fire commands on the local player, repeated every frame while held. Notifications switch
 * weapons, restart play for the next gate or exit. Ending restores time scale, stops the spawner,
 * resets Member, stops audio and destroys every enemy.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ShotGame : ShotGameBase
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

	private bool isDaojishi;

    private bool isShooting;

	protected override void AwakeHandle()
	{
        base.AwakeHandle();
		// Roots are found by exact child name; a name not found leaves the field null and fails on
		// later use.
		EffectRoot = transform.Find("EffectRoot");
		EnemyRoot = transform.Find("EnemyRoot");
		EnemySpawn = transform.Find("EnemySpawn");
		PlayerRoot = transform.Find("PlayerRoot");

		NetworkManager = transform.Find("Network Manager");
		Broadcaster = transform.Find("Broadcaster");
		PlayerSpawn = transform.Find("PlayerSpawn");


	}

	private void Start()
	{
    }

	public bool IsDaojishi
	{
		get
		{
			return isDaojishi;
		}
	}

    /// <summary>
    /// Rescans PlayerRoot on every access and returns the first local player, or null if none is
    /// local.
    /// </summary>
    public ShotPlayerController Player
    {
        get
        {
            ShotPlayerController retPlayer = null;
            ShotPlayerController[] players =  PlayerRoot.GetComponentsInChildren<ShotPlayerController>();
            for(int i=0; i<players.Length; ++i) {
                if(players[i].isLocalPlayer) {
                    retPlayer = players[i];
                    break;
                }
            }

            return retPlayer;
        }
    }

    /// <summary>
    /// Returns null when no player under PlayerRoot has this netId.
    /// </summary>
    public ShotPlayerController GetPlayerByNetId(NetworkInstanceId netId)
    {
        ShotPlayerController[] players = PlayerRoot.GetComponentsInChildren<ShotPlayerController>();
        for (int i = 0; i < players.Length; ++i)
        {
            if (players[i].netId == netId)
            {
                return players[i];
            }
        }

        return null;
    }

	/// <summary>
	/// The base sets isStart and the time scale before the spawner's Generate reads the current
	/// gate.
	/// </summary>
	protected override void OnStartGame()
	{
		base.OnStartGame();

        SoundManager.Instance.OnPlayBGMFadeIn("Shot_bg",1,true);

        this.ShowDaojishi();
        EnemySpawn.GetComponent<ShotEnemySpawn>().Generate();
	}

	private void ShowDaojishi()
	{
	}

	protected override void OnEndGame()
	{
		base.OnEndGame();

		// Resets the time scale so a pause in force at the end does not carry over.
		Time.timeScale = 1;
        isShooting = false;
        EnemySpawn.GetComponent<ShotEnemySpawn>().Stop();
        Singleton<ShotModel>.Instance.Member = 0;         
        SoundManager.Instance.StopAllAudioSource();
        NGUITools.DestroyChildren(EnemyRoot);
	}

	protected override void OnEnable()
	{
        base.OnEnable();
		Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.EndDaojishi, OnEndDaojishi);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.NextGate, OnNextGate);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.ExitGame, OnExitGame);
        Singleton<NotificationCenterNoArg>.Instance.RegisterObserver(NotifyType.SwitchWeapon, OnSwitchWeapon);
	}

    /// <summary>
    /// Cycles weapon ids with wrap-around; with three weapons the id goes 0, 1, 2, then back to 0.
    /// </summary>
    private void OnSwitchWeapon()
    {
        int next = Player.WeaponId + 1;
        if(next >= Player.ShotWeaponMgr.WeaponDatas.Length)
        {
            Player.WeaponId = 0;
        }
        else
        {
            Player.WeaponId = next;
        }       
    }

    /// <summary>
    /// Only re-enables input; the spawner is not restarted here.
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
	/// The EndGame notification goes out before local cleanup runs.
	/// </summary>
	private void OnExitGame()
	{
		Singleton<NotificationCenter_Val<GameState>>.Instance.ExecuteRegisteredFunc(NotifyType.EndGame,
			GameState.Game_Exit);
		OnEndGame();
	}

	public void LostGame()
	{
		Singleton<NotificationCenter_Val<GameState>>.Instance.ExecuteRegisteredFunc(NotifyType.EndGame,
			GameState.Game_Player_Failure);
		OnEndGame();
	}
	/// <summary>
	/// Sum of every player's currentScore; 0 when there are no players.
	/// </summary>
	public int GetAllPlayerScore()
	{
        ShotPlayerController[] players =  PlayerRoot.GetComponentsInChildren<ShotPlayerController>();
        int score = 0;
        for(int i=0;i<players.Length; ++i) {
            score += players[i].currentScore;
        }

        return score;
	}

    /// <summary>
    /// Every player needs a ShotHealth; with no players, 0 == 0 counts as all dead.
    /// </summary>
    public bool AllPlayerBeKilled()
    {
        ShotPlayerController[] players = PlayerRoot.GetComponentsInChildren<ShotPlayerController>();
        int deadCount = 0;
        for (int i = 0; i < players.Length; ++i) {
            if(players[i].GetComponent<ShotHealth>().IsDie)
            {
                deadCount++;
            }
        }
        return players.Length == deadCount;
    }

    /// <summary>
    /// Bubble sort by score, highest first: 40, 90, 60 becomes 90, 60, 40. The strict &lt; keeps
    /// tied players in their original order. Every player gets the same ranked array and the win
    /// flag. A loss reports Game_Player_Failure when all players are dead, and Game_Failure when
    /// the score fell short.
    /// </summary>
    public void ShowGameResult(bool isWin)
    {
        ShotPlayerController[] players = PlayerRoot.GetComponentsInChildren<ShotPlayerController>();
        ShotWinInfo[] scores = new ShotWinInfo[players.Length];
        for(int i=0; i< players.Length;++i)
        {
            ShotWinInfo info = new ShotWinInfo();
            info.NetId = players[i].netId.Value;
            info.Score = players[i].currentScore;
            scores[i] = info;
        }
        for(int i=0; i<scores.Length; ++i)
        {
            for(int j=0;j< scores.Length - i - 1; ++j)
            {
                if(scores[j].Score < scores[j+1].Score)
                {
                    ShotWinInfo tmp = scores[j];
                    scores[j] = scores[j + 1];
                    scores[j + 1] = tmp;
                }
            }
        }

        for(int i=0;i<players.Length;++i)
        {
            players[i].CallRpcGameWin(scores);
            players[i].NetworkIsWin = isWin;
        }
        Singleton<NotificationCenter_Val<GameState>>.Instance.ExecuteRegisteredFunc(NotifyType.EndGame,
            isWin ? GameState.Game_Success : AllPlayerBeKilled() ? GameState.Game_Player_Failure : GameState.Game_Failure);
        OnEndGame();
    }

    /// <summary>
    /// HP entries are sorted highest first, and the RPC goes only to the same first players whose
    /// HP was gathered.
    /// </summary>
    public void ShowPlayerHp()
    {
        ShotPlayerController[] players = PlayerRoot.GetComponentsInChildren<ShotPlayerController>();
        // Only the first four players are reported.
        int count = players.Length >= 4 ? 4 : players.Length;
        ShotPlayerHpData[] playersHp = new ShotPlayerHpData[count];
        for(int i=0; i<count; ++i)
        {
            ShotPlayerHpData data = new ShotPlayerHpData();
            data.NetId = players[i].netId.Value;
            data.Hp = players[i].GetComponent<ShotHealth>().currentHealth;
            data.MaxHp = players[i].GetComponent<ShotHealth>().MaxHealth;
            playersHp[i] = data;
        }
        for (int i = 0; i < playersHp.Length; ++i) {
            for (int j = 0; j < playersHp.Length - i - 1; ++j) {
                if (playersHp[j].Hp < playersHp[j + 1].Hp) {
                    ShotPlayerHpData tmp = playersHp[j];
                    playersHp[j] = playersHp[j + 1];
                    playersHp[j + 1] = tmp;
                }
            }
        }
        for (int i = 0; i < count; ++i) {
            players[i].CallRpcPlayerHpInfo(playersHp);
        }
    }

	private void OnEndDaojishi()
	{
		isDaojishi = false;
	}


	/// <summary>
	/// Time.time is scaled, so a time scale of 0 also freezes the spawner's gaps and the HP check.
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
        (Singleton<ViewManager>.Instance.GetView(ViewType.ShotView) as ShotView).SwitchWeapon();
    }

    public override void PressKey2()
    {
        Player.Huandan();
    }

    public void ShakeCamera(int id = 5010)
    {
    }

    /// <summary>
    /// Ignored before the game starts; isShooting makes Update repeat the fire command every frame
    /// until CmdStopFire.
    /// </summary>
    protected override void CmdFire()
    {
        if (!isStart) {
            return;
        }
        Player.CmdFire();
        isShooting = true;
    }

    /// <summary>
    /// Runs even when not started, so a release after the game ends still clears isShooting.
    /// </summary>
    protected override void CmdStopFire()
    {
        Player.CmdStopFire();
        isShooting = false;
    }

    private void Update()
    {
        if(isStart && isShooting) {
            Player.CmdFire();
        }
    }

    protected override void OnDestroyHandler()
	{
	}
}
