/*
 * Single-shot gun: its muzzle sits under Bone001/Bone002, it sets gunPointId to 1, and each shot
 * sends one bullet straight at the aimed point.
 */
using UnityEngine;
using UnityEngine.Networking;
public class ZombiePlayerGun1002 : ZombiePlayerGunBase
{
    protected override void AwakeHandler()
    {
        base.AwakeHandler();
        gunPointId = 1;
        gunPoint = transform.Find("Bone001/Bone002/GunPoint");
    }
    public override void Fire(NetworkInstanceId netId)
    {
        base.Fire(netId);
    }
    protected override void Shot()
    {
        base.Shot();
        if (player == null) return;
        player.CallCmdCreateBullet(data, endPos, gunPoint.position);
    }
    /// <summary>
    /// Searches the hierarchy on every call instead of returning the cached gunPoint.
    /// </summary>
    public override Transform GunPoint(int gunPointId = 0)
    {
        return transform.Find("Bone001/Bone002/GunPoint");
    }

}
