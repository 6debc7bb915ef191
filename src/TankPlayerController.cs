using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The networked tank of a player (under PlayerRoot, with TankHealth): its camera, side, rank,
/// score, kills, weapon manager, and the commands and RPCs that the game, guns and crates call.
/// CallCmdX runs CmdX and CallRpcX runs RpcX, and NetworkX sets the SyncVar X, as UNet's weaver
/// has them on a host. RPCs sent through every player's tank act on the local player's only.
/// </summary>
public class TankPlayerController : NetworkBehaviour
{
    public Camera cam;
    [SyncVar]
    public ETankGroup group;
    [SyncVar]
    public int currRank;
    [SyncVar]
    public bool IsWin;
    [HideInInspector]
    public int currScore;
    [HideInInspector]
    public int killTankCount;
    [HideInInspector]
    public string playerName;
    private int weaponId = (int)ETankWeaponType.Cannon;
    private bool isAim;
    private int killStreak;
    private float lastKillTime = float.MinValue;
    private float shakeEnd;
    private float shakePower;

    public ETankGroup Group
    {
        get { return group; }
    }

    /// <summary>
    /// Sets the rank; the local player's HUD shows it (icon and title).
    /// </summary>
    public int NetworkcurrRank
    {
        get { return currRank; }
        set
        {
            currRank = value;
            if (isLocalPlayer)
            {
                Singleton<NotificationCenter_Val<int>>.Instance.ExecuteRegisteredFunc(NotifyType.TankChangeRank, value);
            }
        }
    }

    public bool NetworkIsWin
    {
        get { return IsWin; }
        set { IsWin = value; }
    }

    /// <summary>
    /// Weapon id, from 1001; setting it switches to that weapon.
    /// </summary>
    public int WeaponId
    {
        get { return weaponId; }
        set
        {
            weaponId = value;
            TankWeaponMgr.CmdSwitch(netId, value);
        }
    }

    public TankWeaponMgr TankWeaponMgr
    {
        get { return GetComponentInChildren<TankWeaponMgr>(); }
    }

    private TankGame Game
    {
        get { return MonoSingleton<TankGameBase>.Instance as TankGame; }
    }

    private TankHealth Health
    {
        get { return GetComponent<TankHealth>(); }
    }

    /// <summary>
    /// Server: the tank joins PlayerRoot and gets a name, which every player is sent.
    /// </summary>
    public override void OnStartServer()
    {
        transform.SetParent(Game.PlayerRoot, true);
        Game.AddPlayerDic(netId.Value);
    }

    public override void OnStartClient()
    {
        transform.SetParent(Game.PlayerRoot, true);
    }

    /// <summary>
    /// The round starts for this player: full pools and health, the side picked in the Group panel
    /// and rank 1 sent to the server, the configured gun, then StartGame and the crosshair.
    /// </summary>
    public override void OnStartLocalPlayer()
    {
        Singleton<TankModel>.Instance.InitData();
        Game.UpdateGroup(Game.Group, netId.Value);
        Game.UpdateRank(1, netId.Value);
        WeaponId = MonoSingleton<ConfigManager>.Instance.TankPlayerTable.Datas[0].Gun;
        Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.StartGame);
        ShowZhunxin(false);
    }

    public void CmdFire()
    {
        if (!Health.IsDie)
        {
            TankWeaponMgr.Fire(netId);
        }
    }

    public void CmdStopFire() { TankWeaponMgr.StopFire(); }

    public void Huandan() { TankWeaponMgr.Huandan(); }

    /// <summary>
    /// Toggles the aim camera: the view zooms in (field of view 30 instead of 60) and the aim
    /// crosshair shows.
    /// </summary>
    public void SetAimCam()
    {
        isAim = !isAim;
        cam.fieldOfView = isAim ? 30f : 60f;
        ShowZhunxin(false);
    }

    /// <summary>
    /// After LostGame: the tank is back at the spawn point with full health, score 0, rank 1 and
    /// its gun reloaded from the refilled pools.
    /// </summary>
    public void RestartGame()
    {
        Health.currentHealth = Health.MaxHealth;
        transform.position = Game.PlayerSpawn.position;
        transform.rotation = Game.PlayerSpawn.rotation;
        currScore = 0;
        Game.UpdateRank(1, netId.Value);
        WeaponId = weaponId;
        ShowZhunxin(false);
    }

    /// <summary>
    /// Leaves the room: the round ends as an exit (back to the lobby) and the host or client stops.
    /// </summary>
    public void Stop()
    {
        Singleton<NotificationCenterNoArg>.Instance.ExecuteRegisteredFunc(NotifyType.ExitGame);
        Game.EnemySpawn.GetComponent<TankEnemySpawn>().Stop();
        if (isServer)
        {
            NetworkManager.singleton.StopHost();
        }
        else
        {
            NetworkManager.singleton.StopClient();
        }
    }

    /// <summary>
    /// A cannon shot makes the gun vibrate, when vibration is on.
    /// </summary>
    public void ShakeOnAtk()
    {
        if (isLocalPlayer && GameConfig.OpenVibrate && ArGunImpl.Instance)
        {
            ArGunImpl.Instance.Vibrate(1f, 0.2f);
        }
    }

    /// <summary>
    /// Shakes the local player's camera by up to shake/10 units for time seconds.
    /// </summary>
    public void ShakeCamera(float shake, float time)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        bool shaking = Time.time < shakeEnd;
        shakeEnd = Mathf.Max(shakeEnd, Time.time + time);
        shakePower = shake;
        if (!shaking)
        {
            StartCoroutine(Shake());
        }
    }

    private IEnumerator Shake()
    {
        Vector3 origin = cam.transform.localPosition;
        while (Time.time < shakeEnd)
        {
            cam.transform.localPosition = origin + Random.insideUnitSphere * shakePower * 0.1f;
            yield return null;
        }
        cam.transform.localPosition = origin;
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

    private void ShowZhunxin(bool hit)
    {
        ETankZhunxin type = (ETankZhunxin)((isAim ? (int)ETankZhunxin.Aim : 0) + (hit ? 1 : 0));
        Singleton<NotificationCenter_Val<ETankZhunxin>>.Instance.ExecuteRegisteredFunc(NotifyType.TankShowZhunxin, type);
    }

    private void ShowZhunxinAfterHit()
    {
        if (Game.IsStart)
        {
            ShowZhunxin(false);
        }
    }

    /// <summary>
    /// Server: a shell or bullet hit this tank for atk. When a player (attacker is its netId, 0 for
    /// an enemy tank) destroys it, the killer scores the BeKillScore of this tank's rank and
    /// everyone is told.
    /// </summary>
    public void BeHit(int atk, uint attacker)
    {
        if (Health.IsDie)
        {
            return;
        }
        Health.currentHealth = Mathf.Max(Health.currentHealth - atk, 0);
        RpcBeHit(atk, Health.currentHealth);
        TankPlayerController killer = Game.GetPlayerByNetId(new NetworkInstanceId(attacker));
        if (Health.IsDie && killer != null)
        {
            killer.AddKill((int)MonoSingleton<ConfigManager>.Instance.TankPlayerRankTable.GetDataById(currRank).BeKillScore);
            Game.KillOppoPlayerMsg(killer.group, attacker, group, netId.Value);
        }
    }

    /// <summary>
    /// The local player sees the hit: HP, hit flash, hit crosshair, a camera shake. Destroyed while
    /// others still fight, it is out until the restart (LostGame); when all are destroyed the
    /// spawner ends the round.
    /// </summary>
    [ClientRpc]
    void RpcBeHit(int atk, int hp)
    {
        Health.currentHealth = hp;
        if (!isLocalPlayer)
        {
            return;
        }
        Singleton<TankModel>.Instance.Hp = hp;
        Singleton<NotificationCenter_Val<TankHitPlayerInfo>>.Instance.ExecuteRegisteredFunc(NotifyType.PlayerBeHit, new TankHitPlayerInfo { Atk = atk, currentHealth = hp, netId = netId });
        ShowZhunxin(true);
        Invoke("ShowZhunxinAfterHit", 0.5f);
        ShakeCamera(0.5f, 0.2f);
        if (hp <= 0 && Game.IsStart && !Game.AllPlayerBeKilled())
        {
            Game.LostGame();
        }
    }

    /// <summary>
    /// Server: this player destroyed a tank worth score. Kills less than CombKillDelta seconds
    /// apart make a streak, whose combo row (by Count) is broadcast; the score raises the rank to
    /// the highest row whose NeedScore it reaches; the chart is resent.
    /// </summary>
    public void AddKill(int score)
    {
        currScore += score;
        killTankCount++;
        killStreak = Time.time - lastKillTime <= MonoSingleton<ConfigManager>.Instance.TankPlayerTable.Datas[0].CombKillDelta ? killStreak + 1 : 1;
        lastKillTime = Time.time;
        foreach (TankCombData comb in MonoSingleton<ConfigManager>.Instance.TankCombTable.Datas)
        {
            if (comb.Count == killStreak)
            {
                Game.ShowComboMsg(netId.Value, comb);
            }
        }
        int rank = currRank;
        foreach (TankPlayerRankData data in MonoSingleton<ConfigManager>.Instance.TankPlayerRankTable.Datas)
        {
            if (currScore >= data.NeedScore && data.Id > rank)
            {
                rank = data.Id;
            }
        }
        if (rank != currRank)
        {
            Game.UpdateRank(rank, netId.Value);
        }
        Game.ShowPlayerSocre();
        RpcKill(currScore, killStreak);
    }

    [ClientRpc]
    void RpcKill(int score, int streak)
    {
        currScore = score;
        if (isLocalPlayer)
        {
            Singleton<TankModel>.Instance.CurrScore = score;
            Singleton<NotificationCenter_Val<int>>.Instance.ExecuteRegisteredFunc(NotifyType.MonsterBeKilled, score);
            Game.ComboHit = streak;
        }
    }

    /// <summary>
    /// The wave label of the local player, "current/last".
    /// </summary>
    [ClientRpc]
    public void RpcShowWave(string wave)
    {
        if (isLocalPlayer)
        {
            Singleton<NotificationCenter_Ref<string>>.Instance.ExecuteRegisteredFunc(NotifyType.ShowWave, wave);
        }
    }

    [ClientRpc]
    void RpcShowMember(int count)
    {
        if (isLocalPlayer)
        {
            Singleton<TankModel>.Instance.Member = count;
            Singleton<NotificationCenter_Val<int>>.Instance.ExecuteRegisteredFunc(NotifyType.ShowMember, count);
        }
    }

    public void CallCmdAddHpEff() { CmdAddHpEff(); }

    [Command]
    void CmdAddHpEff()
    {
        TankHelper.CreateEffect("Eff_AddHp", transform.position);
        Game.UpdateHpByNetid(netId.Value);
    }

    public void CallCmdAddBombEff() { CmdAddBombEff(); }

    [Command]
    void CmdAddBombEff()
    {
        TankHelper.CreateEffect("Eff_AddBomb", transform.position);
        RpcAddBomb();
    }

    /// <summary>
    /// New shells: the cannon, if in hand, reloads from the grown pool.
    /// </summary>
    [ClientRpc]
    void RpcAddBomb()
    {
        if (isLocalPlayer && weaponId == (int)ETankWeaponType.Cannon)
        {
            TankWeaponMgr.CmdSwitch(netId, weaponId);
        }
    }

    public void CallCmdAddJunxianEff() { CmdAddJunxianEff(); }

    [Command]
    void CmdAddJunxianEff()
    {
        TankHelper.CreateEffect("Eff_AddJunxian", transform.position);
    }

    public void CallCmdUpdateGroup(ETankGroup group, uint netId) { CmdUpdateGroup(group, netId); }

    /// <summary>
    /// Sent to every tank; the one with that netId takes the side and is announced: join tip, chart
    /// and member count for every player.
    /// </summary>
    [Command]
    void CmdUpdateGroup(ETankGroup group, uint netId)
    {
        if (this.netId.Value == netId)
        {
            this.group = group;
            Game.BroadPlayerJoinMsg(group, netId);
            Game.ShowPlayerSocre();
            TankPlayerController[] players = Game.PlayerRoot.GetComponentsInChildren<TankPlayerController>();
            foreach (TankPlayerController player in players)
            {
                player.RpcShowMember(players.Length);
            }
        }
    }

    public void CallCmdUpdateRank(int rank, uint netId) { CmdUpdateRank(rank, netId); }

    /// <summary>
    /// Sent to every tank; the one with that netId takes the rank.
    /// </summary>
    [Command]
    void CmdUpdateRank(int rank, uint netId)
    {
        if (this.netId.Value == netId)
        {
            NetworkcurrRank = rank;
        }
    }

    public void CallCmdUpdateHpByNetid(uint netId) { CmdUpdateHpByNetid(netId); }

    /// <summary>
    /// Sent to every tank; the one with that netId has its health sent to its player.
    /// </summary>
    [Command]
    void CmdUpdateHpByNetid(uint netId)
    {
        if (this.netId.Value == netId)
        {
            Game.UpdateHpByNetid1(netId);
        }
    }

    public void CallCmdCreateBullet(TankWeaponData data, Vector3 endPos, Vector3 startPos) { CmdCreateBullet(data, endPos, startPos); }

    /// <summary>
    /// A cannon shell or machine-gun bullet from startPos towards endPos, against enemy tanks and
    /// the other side's tanks.
    /// </summary>
    [Command]
    void CmdCreateBullet(TankWeaponData data, Vector3 endPos, Vector3 startPos)
    {
        string prefab = data.WeaponId == (int)ETankWeaponType.Cannon ? "TankShell" : "TankBullet";
        int mask = LayerMask.GetMask(TankLayerName.TankEnemy, TankLayerName.TankPlayer);
        TankBullet.Fire(prefab, startPos, endPos, data.Damage, data.Speed, data.AtkRange, netId.Value, mask);
    }

    public void CallCmdCreateHuohuaEff(int weaponId, Vector3 pos, string effName) { CmdCreateHuohuaEff(weaponId, pos, effName); }

    [Command]
    void CmdCreateHuohuaEff(int weaponId, Vector3 pos, string effName)
    {
        TankHelper.CreateEffect(effName, pos);
    }

    public void CallRpcKillOppoPlayerTips(ETankGroup group1, uint netId1, ETankGroup group2, uint netId2) { RpcKillOppoPlayerTips(group1, netId1, group2, netId2); }

    [ClientRpc]
    void RpcKillOppoPlayerTips(ETankGroup group1, uint netId1, ETankGroup group2, uint netId2)
    {
        if (isLocalPlayer)
        {
            Singleton<ViewManager>.Instance.PopupView(MultiLangHelper.GetUIInfo(1502, TankHelper.PlayerName(group1, netId1), TankHelper.PlayerName(group2, netId2)), 2, false);
        }
    }

    public void CallRpcPlayerJoinTips(ETankGroup group, uint netId) { RpcPlayerJoinTips(group, netId); }

    [ClientRpc]
    void RpcPlayerJoinTips(ETankGroup group, uint netId)
    {
        if (isLocalPlayer)
        {
            Singleton<ViewManager>.Instance.PopupView(MultiLangHelper.GetUIInfo(1501, TankHelper.PlayerName(group, netId)), 2, false);
        }
    }

    public void CallRpcBroadCombMessage(string playerName, TankCombData data) { RpcBroadCombMessage(playerName, data); }

    /// <summary>
    /// The kill-streak message, the row's Content with the player's name, with its sound.
    /// </summary>
    [ClientRpc]
    void RpcBroadCombMessage(string playerName, TankCombData data)
    {
        if (isLocalPlayer)
        {
            Singleton<NotificationCenter_Ref<string>>.Instance.ExecuteRegisteredFunc(NotifyType.TankCombKill, string.Format(data.Content, playerName));
            if (!string.IsNullOrEmpty(data.Sound))
            {
                SoundManager.Instance.PlayAudioEffect(data.Sound, 1f);
            }
        }
    }

    public void CallRpcShowPlayerChart(TankChartInfo[] charts) { RpcShowPlayerChart(charts); }

    /// <summary>
    /// The local player's place in the chart (sorted by score), from 1.
    /// </summary>
    [ClientRpc]
    void RpcShowPlayerChart(TankChartInfo[] charts)
    {
        for (int i = 0; i < charts.Length && isLocalPlayer; i++)
        {
            if (charts[i].NetId == netId.Value)
            {
                (Singleton<ViewManager>.Instance.GetView(ViewType.TankView) as TankView).ShowChart(i + 1);
            }
        }
    }

    public void CallRpcShowPlayerName(uint netId, string playerName) { RpcShowPlayerName(netId, playerName); }

    [ClientRpc]
    void RpcShowPlayerName(uint netId, string playerName)
    {
        this.playerName = playerName;
    }

    public void CallRpcUpdateHpByNetid(uint netId) { RpcUpdateHpByNetid(netId); }

    /// <summary>
    /// The player of the tank with that netId sees its health (after a repair kit).
    /// </summary>
    [ClientRpc]
    void RpcUpdateHpByNetid(uint netId)
    {
        if (isLocalPlayer && this.netId.Value == netId)
        {
            Singleton<TankModel>.Instance.Hp = Health.currentHealth;
            Singleton<NotificationCenter_Val<int>>.Instance.ExecuteRegisteredFunc(NotifyType.TankUpdateHp, Health.currentHealth);
        }
    }

    public void CallRpcGameEnd(TankWinInfo[] infos) { RpcGameEnd(infos); }

    /// <summary>
    /// Hands the ranked kill counts to the local player's view.
    /// </summary>
    [ClientRpc]
    void RpcGameEnd(TankWinInfo[] infos)
    {
        if (isLocalPlayer)
        {
            Singleton<NotificationCenter_Ref<TankWinInfo[]>>.Instance.ExecuteRegisteredFunc(NotifyType.ShowGameResult, infos);
        }
    }

    public void CallRpcPlayerHpInfo(TankPlayerHpData[] hps) { RpcPlayerHpInfo(hps); }

    /// <summary>
    /// Hands the HP board to the local player's view.
    /// </summary>
    [ClientRpc]
    void RpcPlayerHpInfo(TankPlayerHpData[] hps)
    {
        if (isLocalPlayer)
        {
            Singleton<NotificationCenter_Ref<TankPlayerHpData[]>>.Instance.ExecuteRegisteredFunc(NotifyType.ShowPlayerHp, hps);
        }
    }
}
