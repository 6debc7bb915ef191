using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The networked player of the zombie mode (under PlayerRoot, with ZombieHealth and
/// ZombieGyroController): its camera, kill count, weapon manager, and the commands and RPCs that
/// the game and guns call. CallCmdX runs CmdX and CallRpcX runs RpcX, and NetworkX sets the
/// SyncVar X, as UNet's weaver has them on a host.
/// </summary>
public class ZombiePlayerController : NetworkBehaviour
{
    public Camera cam;
    [HideInInspector]
    public int killZombieCount;
    [SyncVar]
    public bool IsWin;
    private int weaponId;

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

    public void CmdFire() { ZombieWeaponMgr.Fire(netId); }

    public void CmdStopFire() { ZombieWeaponMgr.StopFire(); }

    public void Huandan() { ZombieWeaponMgr.Huandan(); }

    public void Stop() { }

    public void ShakeCamera(float shake) { }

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

    public void CallCmdPlayFrame(int frame) { CmdPlayFrame(frame); }

    [Command]
    void CmdPlayFrame(int frame) { }

    public void CallCmdCreateBullet(ZombieWeaponData data, Vector3 endPos, Vector3 startPos) { CmdCreateBullet(data, endPos, startPos); }

    [Command]
    void CmdCreateBullet(ZombieWeaponData data, Vector3 endPos, Vector3 startPos) { }

    public void CallCmdCreateHuohuaEff(Vector3 pos) { CmdCreateHuohuaEff(pos); }

    [Command]
    void CmdCreateHuohuaEff(Vector3 pos) { }

    public void CallRpcBroadCombMessage(string playerName, ZombieCombData data) { RpcBroadCombMessage(playerName, data); }

    [ClientRpc]
    void RpcBroadCombMessage(string playerName, ZombieCombData data) { }

    public void CallRpcShowPlayerName(uint netId, string playerName) { RpcShowPlayerName(netId, playerName); }

    [ClientRpc]
    void RpcShowPlayerName(uint netId, string playerName) { }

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
