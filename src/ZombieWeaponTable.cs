/*
 * Config table of ZombieWeaponData, with a lookup keyed on WeaponId rather than Id.
 */
using System.Collections.Generic;

public class ZombieWeaponTable : BaseConfigDataTable<ZombieWeaponData>
{
    private Dictionary<int, ZombieWeaponData> dic;

    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }

    public ZombieWeaponData DataByType(int weaponId)
    {
        // Built from Datas on the first lookup and reused afterwards. A repeated WeaponId makes
        // Dictionary.Add throw, and an unknown id returns null.
        if (dic == null)
        {
            dic = new Dictionary<int, ZombieWeaponData>();
            for (int i = 0; i < Datas.Length; i++)
            {
                dic.Add(Datas[i].WeaponId, Datas[i]);
            }
        }
        ZombieWeaponData data;
        if (dic.TryGetValue(weaponId, out data))
        {
            return data;
        }
        return null;
    }
}
