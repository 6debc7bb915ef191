using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The networked player of the shooting mode (under PlayerRoot, with ShotHealth and
/// ShotGyroController): its camera, score, weapon manager, and the commands and RPCs that the
/// game, spawner and guns call. CallCmdX runs CmdX and CallRpcX runs RpcX, and NetworkX sets the
/// SyncVar X, as UNet's weaver has them on a host.
/// </summary>
public class ShotPlayerController : NetworkBehaviour
{
    public Camera cam;
    [HideInInspector]
    public int currentScore;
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
            ShotWeaponMgr.CmdSwitch(netId, value);
        }
    }

    public ShotWeaponMgr ShotWeaponMgr
    {
        get { return GetComponentInChildren<ShotWeaponMgr>(); }
    }

    public void CmdFire() { ShotWeaponMgr.Fire(netId); }

    public void CmdStopFire() { ShotWeaponMgr.StopFire(); }

    public void Huandan() { ShotWeaponMgr.Huandan(); }

    public void Stop() { }

    public void SetWave(int currWave, int maxWave, bool needTips) { }

    public void AllEnemyCreated() { }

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

    public void CallCmdCreateBullet(ShotWeaponData data, Vector3 endPos, Vector3 startPos) { CmdCreateBullet(data, endPos, startPos); }

    [Command]
    void CmdCreateBullet(ShotWeaponData data, Vector3 endPos, Vector3 startPos) { }

    public void CallCmdCreateHuohuaEff(Vector3 pos) { CmdCreateHuohuaEff(pos); }

    [Command]
    void CmdCreateHuohuaEff(Vector3 pos) { }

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
