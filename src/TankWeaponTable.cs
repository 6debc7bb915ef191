/*
 * Config table of TankWeaponData, with a lookup keyed on WeaponId rather than Id.
 */
using System.Collections.Generic;

public class TankWeaponTable : BaseConfigDataTable<TankWeaponData>
{
    private Dictionary<int, TankWeaponData> dic;

    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }

    public TankWeaponData DataByType(int weaponId)
    {
        // Built once from Datas on the first lookup. A repeated WeaponId makes Dictionary.Add
        // throw, and an unknown id returns null.
        if (dic == null)
        {
            dic = new Dictionary<int, TankWeaponData>();
            for (int i = 0; i < Datas.Length; i++)
            {
                dic.Add(Datas[i].WeaponId, Datas[i]);
            }
        }
        TankWeaponData v;
        if (dic.TryGetValue(weaponId, out v))
        {
            return v;
        }
        return null;
    }
}
