/*
 * Holds the one active weapon object for a player and relays fire, stop, switch and reload calls
 * to it. CmdSwitch records the chosen index, destroys the previous weapon, loads the prefab named
 * after that index's WeaponId, initialises it for the given netId and plays its switch animation.
 * The current gate's settings and the weapon table are read once, on the first switch.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class ShotWeaponMgr : MonoBehaviour
{
	private GameObject currWeaponGo;

	private ShotIWeapon currWeapon;
	private ShotWeaponData weaponData;
	private ShotGateData gateData;

	private int currWeaponIndex;

	private int WeaponId;

	private ShotWeaponData[] weaponDatas;

	private void Awake()
	{
	}

	private GameObject AddWeapon(NetworkInstanceId netId)
	{
        if (currWeaponGo)
        {
            UnityEngine.Object.Destroy(currWeaponGo);
        }

		if (gateData == null)
		{
			// Gates are one-based in ShotModel, so gate 1 reads entry 0.
			gateData = MonoSingleton<ConfigManager>.Instance.ShotGateTable.Datas[Singleton<ShotModel>.Instance.CurrGate - 1];
			weaponDatas = MonoSingleton<ConfigManager>.Instance.ShotWeaponTable.Datas;
		}

		// The index picks a row of the weapon table, and its WeaponId, e.g. 1001, builds the
		// prefab path Weapons/ShotPlayerGun1001.
		WeaponId = weaponDatas[currWeaponIndex].WeaponId;
        currWeaponGo = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.ShotGame, "Weapons/ShotPlayerGun" + WeaponId, true);

        currWeaponGo.transform.SetParent(gameObject.transform, false);

        currWeapon = currWeaponGo.GetComponent<ShotIWeapon>();

		// Settings are fetched again by WeaponId through DataByType rather than taken from the
		// indexed row.
		weaponData = MonoSingleton<ConfigManager>.Instance.ShotWeaponTable.DataByType(WeaponId);

		currWeapon.InitData(weaponData, netId);


		return currWeaponGo;
	}

    public ShotWeaponData[] WeaponDatas
    {
        get { return MonoSingleton<ConfigManager>.Instance.ShotWeaponTable.Datas; }
    }

    public void Fire(NetworkInstanceId netId)
	{
		if (currWeapon != null)
		{
			currWeapon.Fire(netId);
		}
	}

	public GameObject CurrWeaponGo
	{
		get
		{
			return currWeaponGo;
		}
	}

	public void StopFire()
	{	
		if (currWeapon != null)
		{
			currWeapon.StopFire();
		}
	}

	public void ClearWeapon()
	{
		if (currWeapon != null)
		{
			UnityEngine.Object.Destroy(currWeaponGo);
			currWeaponGo = null;
		}
	}

	public void CmdSwitch(NetworkInstanceId netId, int weaponIndex)
	{
		currWeaponIndex = weaponIndex;

		AddWeapon(netId);

		currWeapon.Switch();
	}

	/// <summary>
	/// Reloading goes past the ShotIWeapon interface, so it works only when the current weapon
	/// derives from ShotPlayerGunBase.
	/// </summary>
	public void Huandan()
	{
		(currWeapon as ShotPlayerGunBase).Huandan();
	}
}
