/*
 * Keeps one live weapon for a player. CmdSwitch picks a row of the weapon table by index;
 * AddWeapon destroys the old weapon object, builds the prefab named after that row's WeaponId and
 * initializes it; and then the new gun plays its switch clip. Fire, StopFire and Huandan forward
 * to whichever weapon is current.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ZombieWeaponMgr : MonoBehaviour
{
    private GameObject currWeaponGo;
    private ZombieIWeapon currWeapon;
    private ZombieWeaponData weaponData;
    void Awake()
    {
    }
    private GameObject AddWeapon(NetworkInstanceId netId)
    {
        if (currWeaponGo)
        {
            // Object.Destroy takes effect at the end of the frame, so the old gun lingers until
            // then.
            Object.Destroy(currWeaponGo);
        }
        if(gateData == null)
        {
            // Cached on the first call from gate CurrGate, which counts from 1, so gate 1 is row
            // 0; later gate changes are not read here.
            gateData = ConfigManager.Instance.ZombieGateTable.Datas[Singleton<ZombieModel>.Instance.CurrGate-1];
            weaponDatas = ConfigManager.Instance.ZombieWeaponTable.Datas;
        }

        // weaponIndex is a row position, not an id: if row 0 had WeaponId 1001, this loads
        // "Weapons/ZombiePlayerGun1001".
        WeaponId = weaponDatas[currWeaponIndex].WeaponId;
        currWeaponGo = ResourceManager.Instance.InstBundleRes(FileIdType.ZombieGame, "Weapons/ZombiePlayerGun" + WeaponId, true);
        currWeaponGo.transform.SetParent(gameObject.transform, false);
        currWeapon = currWeaponGo.GetComponent<ZombieIWeapon>();
        weaponData = ConfigManager.Instance.ZombieWeaponTable.DataByType(WeaponId);

        currWeapon.InitData(weaponData, netId);

        return currWeaponGo;
    }

    public ZombieWeaponData[] WeaponDatas
    {
        get { return ConfigManager.Instance.ZombieWeaponTable.Datas; }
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
        get { return currWeaponGo; }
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
            Object.Destroy(currWeaponGo);
            currWeaponGo = null;
            currWeapon = null;
        }
    }
    private int currWeaponIndex;
    private int WeaponId;
    private ZombieWeaponData[] weaponDatas;
    private ZombieGateData gateData;
    public void CmdSwitch(NetworkInstanceId netId, int weaponIndex)
    {
        currWeaponIndex = weaponIndex;
        
        AddWeapon(netId);
        
        currWeapon.Switch();
       
    }

    /// <summary>
    /// The current weapon must exist and be a ZombiePlayerGunBase, or the cast gives null and the
    /// call throws.
    /// </summary>
    public void Huandan()
    {
        (currWeapon as ZombiePlayerGunBase).Huandan();
    }
}
