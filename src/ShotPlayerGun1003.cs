/*
 * Same muzzle lookup as the other guns; each shot sends a bullet-spawn command from the muzzle to
 * the base-computed endPos through the owning player.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ShotPlayerGun1003 : ShotPlayerGunBase
{
	protected override void AwakeHandler()
	{
		base.AwakeHandler();

		gunPoint = transform.Find("Bone001/Bone002/GunPoint").transform;
	}

	public override void Fire(NetworkInstanceId netId)
	{
		base.Fire(netId);
	}

	protected override void Shot()
	{
		base.Shot();
		if (player == null)
		{
			return;
		}
		player.CallCmdCreateBullet(data, endPos, gunPoint.position);
	}
}
