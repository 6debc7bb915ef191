/*
 * Config table of ShotWeaponData, with a lookup keyed on WeaponId rather than Id.
 */
using System.Collections.Generic;

public class ShotWeaponTable : BaseConfigDataTable<ShotWeaponData>
{
    private Dictionary<int, ShotWeaponData> dic;

    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }

    public ShotWeaponData DataByType(int weaponId)
    {
        // Built from Datas on the first lookup and kept. A repeated WeaponId makes Dictionary.Add
        // throw, and an unknown id returns null.
        if (dic == null)
        {
            dic = new Dictionary<int, ShotWeaponData>();
            for (int i = 0; i < Datas.Length; i++)
            {
                dic.Add(Datas[i].WeaponId, Datas[i]);
            }
        }
        ShotWeaponData v;
        if (dic.TryGetValue(weaponId, out v))
        {
            return v;
        }
        return null;
    }
}
