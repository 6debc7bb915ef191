using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The networked tank of a player (under PlayerRoot, with TankHealth): its camera, side, rank,
/// score, kills, weapon manager, and the commands and RPCs that the game, guns and crates call.
/// CallCmdX runs CmdX and CallRpcX runs RpcX, and NetworkX sets the SyncVar X, as UNet's weaver
/// has them on a host.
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
    private int weaponId = (int)ETankWeaponType.Cannon;

    public ETankGroup Group
    {
        get { return group; }
    }

    public int NetworkcurrRank
    {
        get { return currRank; }
        set { currRank = value; }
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

    public void CmdFire() { TankWeaponMgr.Fire(netId); }

    public void CmdStopFire() { TankWeaponMgr.StopFire(); }

    public void Huandan() { TankWeaponMgr.Huandan(); }

    public void SetAimCam() { }

    public void RestartGame() { }

    public void Stop() { }

    public void ShakeOnAtk() { }

    public void ShakeCamera(float shake, float time) { }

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

    public void CallCmdAddHpEff() { CmdAddHpEff(); }

    [Command]
    void CmdAddHpEff() { }

    public void CallCmdAddBombEff() { CmdAddBombEff(); }

    [Command]
    void CmdAddBombEff() { }

    public void CallCmdAddJunxianEff() { CmdAddJunxianEff(); }

    [Command]
    void CmdAddJunxianEff() { }

    public void CallCmdUpdateGroup(ETankGroup group, uint netId) { CmdUpdateGroup(group, netId); }

    /// <summary>
    /// Sent to every tank; the one with that netId takes the side.
    /// </summary>
    [Command]
    void CmdUpdateGroup(ETankGroup group, uint netId)
    {
        if (this.netId.Value == netId)
        {
            this.group = group;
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

    [Command]
    void CmdUpdateHpByNetid(uint netId) { }

    public void CallCmdCreateBullet(TankWeaponData data, Vector3 endPos, Vector3 startPos) { CmdCreateBullet(data, endPos, startPos); }

    [Command]
    void CmdCreateBullet(TankWeaponData data, Vector3 endPos, Vector3 startPos) { }

    public void CallCmdCreateHuohuaEff(int weaponId, Vector3 pos, string effName) { CmdCreateHuohuaEff(weaponId, pos, effName); }

    [Command]
    void CmdCreateHuohuaEff(int weaponId, Vector3 pos, string effName) { }

    public void CallRpcKillOppoPlayerTips(ETankGroup group1, uint netId1, ETankGroup group2, uint netId2) { RpcKillOppoPlayerTips(group1, netId1, group2, netId2); }

    [ClientRpc]
    void RpcKillOppoPlayerTips(ETankGroup group1, uint netId1, ETankGroup group2, uint netId2) { }

    public void CallRpcPlayerJoinTips(ETankGroup group, uint netId) { RpcPlayerJoinTips(group, netId); }

    [ClientRpc]
    void RpcPlayerJoinTips(ETankGroup group, uint netId) { }

    public void CallRpcBroadCombMessage(string playerName, TankCombData data) { RpcBroadCombMessage(playerName, data); }

    [ClientRpc]
    void RpcBroadCombMessage(string playerName, TankCombData data) { }

    public void CallRpcShowPlayerChart(TankChartInfo[] charts) { RpcShowPlayerChart(charts); }

    [ClientRpc]
    void RpcShowPlayerChart(TankChartInfo[] charts) { }

    public void CallRpcShowPlayerName(uint netId, string playerName) { RpcShowPlayerName(netId, playerName); }

    [ClientRpc]
    void RpcShowPlayerName(uint netId, string playerName) { }

    public void CallRpcUpdateHpByNetid(uint netId) { RpcUpdateHpByNetid(netId); }

    [ClientRpc]
    void RpcUpdateHpByNetid(uint netId) { }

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
