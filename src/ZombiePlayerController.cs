using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The networked player of the zombie mode (under PlayerRoot, with ZombieHealth and
/// ZombieGyroController): its camera, kill count, weapon manager, and the commands and RPCs that the
/// game, the zombies and the guns call. CallCmdX runs CmdX and CallRpcX runs RpcX, and NetworkX sets
/// the SyncVar X, as UNet's weaver has them on a host. On the server a new player gets its name and
/// the gate's health; the local player starts the round, and its RPCs tell its view.
/// </summary>
public class ZombiePlayerController : NetworkBehaviour
{
    public Camera cam;
    public Animator model;
    [HideInInspector]
    public int killZombieCount;
    [SyncVar]
    public bool IsWin;
    private int weaponId;
    private int frame = -1;
    private int streak;
    private float lastKillTime = float.MinValue;
    private float lastHitTime = float.MinValue;
    private Vector3 camPos;
    private float shake;
    private float shakeEnd;

    public bool NetworkIsWin
    {
        get { return IsWin; }
        set { IsWin = value; }
    }

    /// <summary>
    /// Row index in the weapon table; setting it switches to that weapon.
    /// </summary>
    public int WeaponId
    {
        get { return weaponId; }
        set
        {
            weaponId = value;
            ZombieWeaponMgr.CmdSwitch(netId, value);
        }
    }

    public ZombieWeaponMgr ZombieWeaponMgr
    {
        get { return GetComponentInChildren<ZombieWeaponMgr>(); }
    }

    private static ZombieGame Game
    {
        get { return MonoSingleton<ZombieGameBase>.Instance as ZombieGame; }
    }

    private static ZombieGateData Gate
    {
        get { return MonoSingleton<ConfigManager>.Instance.ZombieGateTable.Datas[Singleton<ZombieModel>.Instance.CurrGate - 1]; }
    }

    private void Awake()
    {
        transform.SetParent(Game.PlayerRoot, true);
        camPos = cam.transform.localPosition;
    }

    /// <summary>
    /// The host's own player opens the name list; every player gets the gate's health and a name.
    /// </summary>
    public override void OnStartServer()
    {
        ZombieHealth health = GetComponent<ZombieHealth>();
        health.MaxHealth = health.currentHealth = Gate.Hp;
        if (isLocalPlayer)
        {
            Game.InitPlayerDic();
        }
        Game.AddPlayerDic(netId.Value);
    }

    public override void OnStartLocalPlayer()
    {
        ZombieModel zombieModel = Singleton<ZombieModel>.Instance;
        zombieModel.Hp = zombieModel.MaxHp = GetComponent<ZombieHealth>().MaxHealth;
        zombieModel.CurrScore = 0;
        WeaponId = 0;
        Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.StartGame);
    }

    public void CmdFire()
    {
        if (!GetComponent<ZombieHealth>().IsDie)
        {
            ZombieWeaponMgr.Fire(netId);
        }
    }

    public void CmdStopFire() { ZombieWeaponMgr.StopFire(); }

    public void Huandan() { ZombieWeaponMgr.Huandan(); }

    /// <summary>
    /// Leaves the room: the round ends as an exit, then the host (or the client) and the room's
    /// broadcast or listening stop.
    /// </summary>
    public void Stop()
    {
        Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.ExitGame);
        if (isServer)
        {
            Game.RemovePlayerDic(netId.Value);
            NetworkManager.singleton.StopHost();
        }
        else
        {
            NetworkManager.singleton.StopClient();
        }
        NetworkDiscovery discovery = FindObjectOfType<ZombieClientDiscovery>();
        if (discovery.running)
        {
            discovery.StopBroadcast();
        }
    }

    /// <summary>
    /// Shakes the local player's camera by up to shake for a tenth of a second.
    /// </summary>
    public void ShakeCamera(float shake)
    {
        if (isLocalPlayer)
        {
            this.shake = shake;
            shakeEnd = Time.time + 0.1f;
        }
    }

    private void LateUpdate()
    {
        cam.transform.localPosition = camPos + (Time.time < shakeEnd ? Random.insideUnitSphere * shake : Vector3.zero);
    }

    /// <summary>
    /// Moves the local player's crosshair by the shot's spread; Vector2.zero puts it back.
    /// </summary>
    public void ShakeZhunxin(Vector2 offset)
    {
        if (isLocalPlayer)
        {
            Singleton<NotificationCenter_Val<Vector2>>.Instance.ExecuteRegisteredFunc(NotifyType.ShakeZhunxin, offset);
        }
    }

    public void ResetZhunxin() { ShakeZhunxin(Vector2.zero); }

    /// <summary>
    /// Server: a zombie strikes this player for atk; the player's client hears of it, and a local
    /// player brought down to 0 has lost.
    /// </summary>
    public void BeHit(int atk)
    {
        ZombieHealth health = GetComponent<ZombieHealth>();
        if (!health.IsDie)
        {
            health.currentHealth = Mathf.Max(0, health.currentHealth - atk);
            RpcBeHit(new ZombieHitPlayerInfo { Atk = atk, currentHealth = health.currentHealth, netId = netId });
        }
    }

    [ClientRpc]
    void RpcBeHit(ZombieHitPlayerInfo info)
    {
        if (isLocalPlayer)
        {
            Singleton<ZombieModel>.Instance.Hp = info.currentHealth;
            Singleton<NotificationCenter_Val<ZombieHitPlayerInfo>>.Instance.ExecuteRegisteredFunc(NotifyType.PlayerBeHit, info);
            if (info.currentHealth == 0)
            {
                Game.LostGame();
            }
        }
    }

    /// <summary>
    /// Server: one of this player's bullets hit a zombie. Hits less than the gate's CombKillDelta
    /// apart count on in the local player's combo counter, a later one starts it again.
    /// </summary>
    public void OnHit()
    {
        RpcHit();
    }

    [ClientRpc]
    void RpcHit()
    {
        if (isLocalPlayer)
        {
            Game.ComboHit = Time.time - lastHitTime <= Gate.CombKillDelta ? Game.ComboHit + 1 : 1;
            lastHitTime = Time.time;
        }
    }

    /// <summary>
    /// Server: this player killed a zombie worth score. Kills less than the gate's CombKillDelta
    /// apart make a streak; a streak as long as a ZombieCombTable row's Count is announced to all.
    /// </summary>
    public void OnKill(int score)
    {
        killZombieCount++;
        streak = Time.time - lastKillTime <= Gate.CombKillDelta ? streak + 1 : 1;
        lastKillTime = Time.time;
        foreach (ZombieCombData comb in MonoSingleton<ConfigManager>.Instance.ZombieCombTable.Datas)
        {
            if (comb.Count == streak)
            {
                Game.ShowComboMsg(netId.Value, comb);
            }
        }
        RpcKill(score);
    }

    [ClientRpc]
    void RpcKill(int score)
    {
        if (isLocalPlayer)
        {
            Singleton<ZombieModel>.Instance.CurrScore += score;
            Singleton<NotificationCenter_Val<int>>.Instance.ExecuteRegisteredFunc(NotifyType.MonsterBeKilled, score);
        }
    }

    /// <summary>
    /// Server: the wave counter, e.g. "2/3", for the local player's view.
    /// </summary>
    public void ShowWave(int wave, int maxWave)
    {
        RpcShowWave(wave + "/" + maxWave);
    }

    [ClientRpc]
    void RpcShowWave(string wave)
    {
        if (isLocalPlayer)
        {
            Singleton<NotificationCenter_Ref<string>>.Instance.ExecuteRegisteredFunc(NotifyType.ShowWave, wave);
        }
    }

    public void CallCmdPlayFrame(int frame) { CmdPlayFrame(frame); }

    /// <summary>
    /// Bends the player's model to the aim's pitch frame (0 down .. 20 up) when it changes.
    /// </summary>
    [Command]
    void CmdPlayFrame(int frame)
    {
        if (frame != this.frame)
        {
            this.frame = frame;
            GetComponent<ZombieGyroController>().PlayFrame(model, frame);
        }
    }

    public void CallCmdCreateBullet(ZombieWeaponData data, Vector3 endPos, Vector3 startPos) { CmdCreateBullet(data, endPos, startPos); }

    [Command]
    void CmdCreateBullet(ZombieWeaponData data, Vector3 endPos, Vector3 startPos)
    {
        GameObject bullet = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ZombieGame, "Bullets/ZombieBullet");
        bullet.transform.SetParent(Game.EffectRoot, false);
        bullet.GetComponent<ZombieBullet>().Shoot(this, data, startPos, endPos);
        NetworkServer.Spawn(bullet);
    }

    public void CallCmdCreateHuohuaEff(Vector3 pos) { CmdCreateHuohuaEff(pos); }

    /// <summary>
    /// The muzzle spark the other players see at the gun point.
    /// </summary>
    [Command]
    void CmdCreateHuohuaEff(Vector3 pos)
    {
        GameObject eff = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ZombieGame, "Effects/Huohua");
        eff.transform.SetParent(Game.EffectRoot, false);
        eff.transform.position = pos;
    }

    public void CallRpcBroadCombMessage(string playerName, ZombieCombData data) { RpcBroadCombMessage(playerName, data); }

    /// <summary>
    /// Shows the streak message (the row's Content with the player's name) and plays its sound.
    /// </summary>
    [ClientRpc]
    void RpcBroadCombMessage(string playerName, ZombieCombData data)
    {
        if (isLocalPlayer)
        {
            Singleton<NotificationCenter_Ref<string>>.Instance.ExecuteRegisteredFunc(NotifyType.ZombieCombKill, string.Format(data.Content, playerName));
            SoundManager.Instance.PlayAudioEffect(data.Sound);
        }
    }

    public void CallRpcShowPlayerName(uint netId, string playerName) { RpcShowPlayerName(netId, playerName); }

    /// <summary>
    /// The local player's view shows its name and how many players are in the room.
    /// </summary>
    [ClientRpc]
    void RpcShowPlayerName(uint netId, string playerName)
    {
        if (isLocalPlayer)
        {
            ZombieModel zombieModel = Singleton<ZombieModel>.Instance;
            zombieModel.Member = Game.PlayerRoot.GetComponentsInChildren<ZombiePlayerController>().Length;
            Singleton<NotificationCenter_Ref<string>>.Instance.ExecuteRegisteredFunc(NotifyType.SelfPlayerJoin, playerName);
            Singleton<NotificationCenter_Val<int>>.Instance.ExecuteRegisteredFunc(NotifyType.ShowMember, zombieModel.Member);
        }
    }

    public void CallRpcGameEnd(ZombieWinInfo[] infos) { RpcGameEnd(infos); }

    /// <summary>
    /// Hands the ranked kill counts to the local player's view.
    /// </summary>
    [ClientRpc]
    void RpcGameEnd(ZombieWinInfo[] infos)
    {
        if (isLocalPlayer)
        {
            Singleton<NotificationCenter_Ref<ZombieWinInfo[]>>.Instance.ExecuteRegisteredFunc(NotifyType.ShowGameResult, infos);
        }
    }

    public void CallRpcPlayerHpInfo(ZombiePlayerHpData[] hps) { RpcPlayerHpInfo(hps); }

    /// <summary>
    /// Hands the HP board to the local player's view.
    /// </summary>
    [ClientRpc]
    void RpcPlayerHpInfo(ZombiePlayerHpData[] hps)
    {
        if (isLocalPlayer)
        {
            Singleton<NotificationCenter_Ref<ZombiePlayerHpData[]>>.Instance.ExecuteRegisteredFunc(NotifyType.ShowPlayerHp, hps);
        }
    }
}
