/*
 * Holds the two weapon objects of a player tank and routes fire, stop and refill requests to the
 * active one through TankIWeapon. CmdSwitch records the requested weapon id and cancels a pending
 * gun refill. It then picks WeaponGo1 for the cannon id and WeaponGo2 for every other id,
 * initializes that weapon from the weapon table and starts its switch.
 */
using UnityEngine;
using UnityEngine.Networking;

public class TankWeaponMgr : MonoBehaviour
{
    public GameObject WeaponGo1;
    public GameObject WeaponGo2;
    GameObject currWeaponGo = null;
    TankIWeapon currWeapon;
    TankWeaponData weaponData = null;
    TankPlayerData data = null;
    int currWeaponId;
    private int WeaponId = 0;

    TankWeaponData[] weaponDatas = null;
    void Awake()
    {
    }

    private GameObject AddWeapon(NetworkInstanceId netId)
    {
        // The tables are read on the first switch, and the player row is always row 0.
        if (data == null)
        {
            data = MonoSingleton<ConfigManager>.Instance.TankPlayerTable.Datas[0];
            weaponDatas = MonoSingleton<ConfigManager>.Instance.TankWeaponTable.Datas;
        }
        // Weapon ids start at 1001, so 1001 maps to table row 0.
        WeaponId = weaponDatas[currWeaponId - (int)ETankWeaponType.Cannon].WeaponId;

        currWeaponGo = WeaponId == (int)ETankWeaponType.Cannon ? WeaponGo1 : WeaponGo2;
        // The weapon object must carry a component that implements TankIWeapon.
        currWeapon = currWeaponGo.GetComponent<TankIWeapon>();
        weaponData = MonoSingleton<ConfigManager>.Instance.TankWeaponTable.DataByType(WeaponId);
        // CmdSwitch runs InitData before Switch, so the switch starts with fresh magazine data.
        currWeapon.InitData(weaponData,netId);
        return currWeaponGo;
    }

    public TankWeaponData[] WeaponDatas
    {
        get
        {
            // This reads the table on each access instead of using the cached weaponDatas.
            return MonoSingleton<ConfigManager>.Instance.TankWeaponTable.Datas;
        }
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
        // Destroys only the active weapon object, and the other one stays in place.
        if (currWeapon != null) {
            GameObject.Destroy(currWeaponGo);
            currWeaponGo = null;
        }
    }

    public void CmdSwitch(NetworkInstanceId netId,int WeaponId)
    {
        currWeaponId = WeaponId;
        // Only the gun can have a delayed refill to cancel before switching.
        if (currWeapon != null && currWeapon is TankPlayerGun1002) {
            (currWeapon as TankPlayerGun1002).StopHuandan();
        }
        AddWeapon(netId);
        currWeapon.Switch();
    }

    /// <summary>
    /// A manual refill applies only to the gun; with the cannon active, the call does nothing.
    /// </summary>
    public void Huandan() {
        if (currWeapon is TankPlayerGun1002) {
            (currWeapon as TankPlayerGun1002).Huandan();
        }
    }
}
