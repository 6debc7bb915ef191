using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The networked player of the shooting mode (under PlayerRoot, with ShotHealth and
/// ShotGyroController): its camera, score, weapon manager, and the commands and RPCs that the
/// game, spawner, enemies and guns call. CallCmdX runs CmdX and CallRpcX runs RpcX, and NetworkX
/// sets the SyncVar X, as UNet's weaver has them on a host. RPCs sent through every player act on
/// the local player's only.
/// </summary>
public class ShotPlayerController : NetworkBehaviour
{
    public Camera cam;
    public Animator modelAnim;
    [HideInInspector]
    public int currentScore;
    [SyncVar]
    public bool IsWin;
    private int weaponId;
    private int killStreak;
    private float lastKillTime = float.MinValue;
    private Vector3 camPos;
    private float shakeEnd;
    private float shakePower;

    /// <summary>
    /// Kills less than this many seconds apart make a streak, shown by the combo counter.
    /// </summary>
    private const float ComboGap = 5f;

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
            ShotWeaponMgr.CmdSwitch(netId, value);
        }
    }

    public ShotWeaponMgr ShotWeaponMgr
    {
        get { return GetComponentInChildren<ShotWeaponMgr>(); }
    }

    private ShotGame Game
    {
        get { return MonoSingleton<ShotGameBase>.Instance as ShotGame; }
    }

    private void Awake()
    {
        camPos = cam.transform.localPosition;
    }

    /// <summary>
    /// Every peer puts the player under PlayerRoot with the first weapon, and shows the member count.
    /// </summary>
    public override void OnStartClient()
    {
        transform.SetParent(Game.PlayerRoot, true);
        WeaponId = 0;
        Singleton<ShotModel>.Instance.Member = Game.PlayerRoot.GetComponentsInChildren<ShotPlayerController>().Length;
        Singleton<NotificationCenter_Val<int>>.Instance.ExecuteRegisteredFunc(NotifyType.ShowMember, Singleton<ShotModel>.Instance.Member);
    }

    /// <summary>
    /// The local player starts with a full HUD; on the host its arrival starts the round.
    /// </summary>
    public override void OnStartLocalPlayer()
    {
        ShotHealth health = GetComponent<ShotHealth>();
        Singleton<ShotModel>.Instance.CurrScore = 0;
        Singleton<ShotModel>.Instance.Hp = health.currentHealth;
        Singleton<ShotModel>.Instance.MaxHp = health.MaxHealth;
        Singleton<NotificationCenter_Ref<string>>.Instance.ExecuteRegisteredFunc(NotifyType.SelfPlayerJoin, netId.Value.ToString());
        if (isServer)
        {
            Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.StartGame);
        }
    }

    public void CmdFire() { ShotWeaponMgr.Fire(netId); }

    public void CmdStopFire() { ShotWeaponMgr.StopFire(); }

    public void Huandan() { ShotWeaponMgr.Huandan(); }

    /// <summary>
    /// Leaves the room: the broadcast stops, the host (or client) stops, and the game is exited.
    /// </summary>
    public void Stop()
    {
        ShotClientDiscovery discovery = FindObjectOfType<ShotClientDiscovery>();
        if (discovery != null && discovery.running)
        {
            discovery.StopBroadcast();
        }
        NetworkManager.singleton.StopHost();
        Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.ExitGame);
    }

    /// <summary>
    /// The local player's wave label, "current/last"; a new wave also shows as a toast.
    /// </summary>
    public void SetWave(int currWave, int maxWave, bool needTips)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        string wave = currWave + "/" + maxWave;
        Singleton<NotificationCenter_Ref<string>>.Instance.ExecuteRegisteredFunc(NotifyType.ShowWave, wave);
        if (needTips)
        {
            Singleton<ViewManager>.Instance.PopupView(MultiLangHelper.GetUIInfo(91, wave), 1f);
        }
    }

    /// <summary>
    /// Nothing to show: the host's spawner ends the round once the field is clear.
    /// </summary>
    public void AllEnemyCreated() { }

    /// <summary>
    /// Shakes the local player's camera by up to shake units for a tenth of a second.
    /// </summary>
    public void ShakeCamera(float shake)
    {
        if (isLocalPlayer)
        {
            shakeEnd = Time.time + 0.1f;
            shakePower = shake;
        }
    }

    private void LateUpdate()
    {
        cam.transform.localPosition = camPos + (Time.time < shakeEnd ? Random.insideUnitSphere * shakePower : Vector3.zero);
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
    /// Server: an enemy at from hits this player for atk.
    /// </summary>
    public void BeHit(int atk, Vector3 from)
    {
        ShotHealth health = GetComponent<ShotHealth>();
        if (health.IsDie)
        {
            return;
        }
        health.currentHealth = Mathf.Max(0, health.currentHealth - atk);
        RpcBeHit(atk, health.currentHealth, from);
    }

    /// <summary>
    /// The local player's HP; the hit shows where the enemy is on the screen.
    /// </summary>
    [ClientRpc]
    void RpcBeHit(int atk, int hp, Vector3 from)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        Singleton<ShotModel>.Instance.Hp = hp;
        Vector3 screenPoint = cam.WorldToScreenPoint(from);
        HitPlayerInfo info = new HitPlayerInfo { Rate = new Vector2(Mathf.Clamp01(screenPoint.x / Screen.width), Mathf.Clamp01(screenPoint.y / Screen.height)), Atk = atk, currentHealth = hp, netId = netId };
        Singleton<NotificationCenter_Val<HitPlayerInfo>>.Instance.ExecuteRegisteredFunc(NotifyType.PlayerBeHit, info);
    }

    /// <summary>
    /// Server: this player killed an enemy worth score.
    /// </summary>
    public void AddKill(int score)
    {
        currentScore += score;
        killStreak = Time.time - lastKillTime <= ComboGap ? killStreak + 1 : 1;
        lastKillTime = Time.time;
        RpcKill(currentScore, killStreak);
    }

    [ClientRpc]
    void RpcKill(int score, int streak)
    {
        if (isLocalPlayer)
        {
            Singleton<ShotModel>.Instance.CurrScore = score;
            Game.ComboHit = streak;
        }
    }

    public void CallCmdPlayFrame(int frame) { CmdPlayFrame(frame); }

    /// <summary>
    /// The model shows the player's pitch as a frame of its DownUp state.
    /// </summary>
    [Command]
    void CmdPlayFrame(int frame)
    {
        GetComponent<ShotGyroController>().PlayFrame(modelAnim, frame);
    }

    public void CallCmdCreateBullet(ShotWeaponData data, Vector3 endPos, Vector3 startPos) { CmdCreateBullet(data, endPos, startPos); }

    /// <summary>
    /// A bullet of the weapon flies from the muzzle through the aimed point.
    /// </summary>
    [Command]
    void CmdCreateBullet(ShotWeaponData data, Vector3 endPos, Vector3 startPos)
    {
        GameObject go = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ShotGame, "Bullets/ShotBullet");
        go.transform.SetParent(Game.EffectRoot, false);
        go.GetComponent<ShotBullet>().Init(data, startPos, endPos, netId);
        NetworkServer.Spawn(go);
    }

    public void CallCmdCreateHuohuaEff(Vector3 pos) { CmdCreateHuohuaEff(pos); }

    /// <summary>
    /// The muzzle flash.
    /// </summary>
    [Command]
    void CmdCreateHuohuaEff(Vector3 pos)
    {
        GameObject go = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ShotGame, "Effects/Huohua");
        go.transform.SetParent(Game.EffectRoot, false);
        go.transform.position = pos;
    }

    public void CallRpcGameWin(ShotWinInfo[] scores) { RpcGameWin(scores); }

    /// <summary>
    /// Hands the ranked scores to the local player's view.
    /// </summary>
    [ClientRpc]
    void RpcGameWin(ShotWinInfo[] scores)
    {
        if (isLocalPlayer)
        {
            Singleton<NotificationCenter_Ref<ShotWinInfo[]>>.Instance.ExecuteRegisteredFunc(NotifyType.ShowGameResult, scores);
        }
    }

    public void CallRpcPlayerHpInfo(ShotPlayerHpData[] hps) { RpcPlayerHpInfo(hps); }

    /// <summary>
    /// Hands the HP board to the local player's view.
    /// </summary>
    [ClientRpc]
    void RpcPlayerHpInfo(ShotPlayerHpData[] hps)
    {
        if (isLocalPlayer)
        {
            Singleton<NotificationCenter_Ref<ShotPlayerHpData[]>>.Instance.ExecuteRegisteredFunc(NotifyType.ShowPlayerHp, hps);
        }
    }
}
