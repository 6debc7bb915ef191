/*
 * Gun that fires eight scattered bullets per shot at the aimed point, and hides its Gun05 child
 * depending on which player owns it.
 */
using UnityEngine;
using UnityEngine.Networking;
public class ZombiePlayerGun1001 : ZombiePlayerGunBase
{
    private GameObject gun05;
    protected override void AwakeHandler()
    {
        base.AwakeHandler();
        gunPoint = transform.Find("Bip001/GunPoint");
        gun05 = transform.Find("Gun05").gameObject;
    }
    private void Start()
    {
    }
    public override void InitData(ZombieWeaponData data, NetworkInstanceId netId)
    {
        base.InitData(data, netId);
        // With no local player yet, Gun05 is hidden outright.
        if(!(MonoSingleton<ZombieGameBase>.Instance as ZombieGame).Player)
        {
            gun05.SetActive(false);
            return;
        }
        // The local player's own gun keeps Gun05 visible.
        if((MonoSingleton<ZombieGameBase>.Instance as ZombieGame).Player && (MonoSingleton<ZombieGameBase>.Instance as ZombieGame).Player.netId == netId) return;
        ZombiePlayerController[] comps = (MonoSingleton<ZombieGameBase>.Instance as ZombieGame).PlayerRoot.GetComponentsInChildren<ZombiePlayerController>();
        // For another player's gun, any player under PlayerRoot whose netId differs, such as the
        // local one, hides Gun05.
        for(int i = 0; i < comps.Length; i++)
        {
            if(comps[i].netId != netId)
            {
                gun05.SetActive(false);
            }
        }
    }
    public override void Fire(NetworkInstanceId netId)
    {
        base.Fire(netId);
    }
    protected override void Shot()
    {
        base.Shot();
        if (player == null) return;

        // Each of the eight bullets aims at a random point within AtkRange of endPos; with
        // AtkRange 2 they land inside a 2-unit sphere around it.
        for(int i = 0; i < 8; i++)
        {
            player.CallCmdCreateBullet(data, endPos + UnityEngine.Random.insideUnitSphere * data.AtkRange, gunPoint.position);
        }
    }
    /// <summary>
    /// Ignores gunPointId and returns the point cached in AwakeHandler.
    /// </summary>
    public override Transform GunPoint(int gunPointId = 0)
    {
        return gunPoint;
    }
}
