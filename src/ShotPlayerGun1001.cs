/*
 * A gun variant that finds its muzzle point and an extra mesh under its bone chain, and decides in
 * InitData whether that mesh stays visible. In Shot it runs the shared aim logic first, then asks
 * the owning player to spawn a bullet from the muzzle toward the aimed point.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ShotPlayerGun1001 : ShotPlayerGunBase
{
	private GameObject polySurface91;

	protected override void AwakeHandler()
	{
		base.AwakeHandler();

		gunPoint = transform.Find("Bone001/Bone002/GunPoint").transform;
		polySurface91 = transform.Find("Bone001/Bone002/polySurface91").gameObject;
	}

	public override void InitData(ShotWeaponData data, NetworkInstanceId netId)
	{
		base.InitData(data, netId);

		Debug.Log("ShotPlayerGun1001" + netId);

		// With no local player the mesh is hidden; when the local player owns this gun it stays
		// shown.
		if (!(MonoSingleton<ShotGameBase>.Instance as ShotGame).Player)
		{
			polySurface91.SetActive(false);
			return;
		}

		if ((MonoSingleton<ShotGameBase>.Instance as ShotGame).Player && (MonoSingleton<ShotGameBase>.Instance as ShotGame).Player.netId == netId)
		{
			return;
		}

		ShotPlayerController[] players = (MonoSingleton<ShotGameBase>.Instance as ShotGame).PlayerRoot.GetComponentsInChildren<ShotPlayerController>();
		// The mesh is hidden as soon as any listed player's netId differs from the owner's, and
		// nothing here shows it again.
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i].netId != netId)
			{
				polySurface91.SetActive(false);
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
		// base.Shot leaves player null when no controller matches the owner, and in that case
		// endPos was not refreshed.
		if (player == null)
		{
			return;
		}
		player.CallCmdCreateBullet(data, endPos, gunPoint.position);
	}
}
