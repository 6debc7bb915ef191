/*
 * Weapon config rows, plus a lookup by WeaponId that DataByType builds lazily from the loaded
 * Datas array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FieldrunnersWeaponTable : BaseConfigDataTable<FieldrunnersWeaponData>
{
    /// <summary>
    /// Built on the first DataByType call and never rebuilt, so it holds Datas as it was at that
    /// moment.
    /// </summary>
    private Dictionary<int, FieldrunnersWeaponData> dic;
    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }
    /// <summary>
    /// Returns the row whose WeaponId matches, or null when none does; two rows with the same
    /// WeaponId make Dictionary.Add throw while the map is being built.
    /// </summary>
    public FieldrunnersWeaponData DataByType(int weaponId)
    {
        if (dic == null)
        {
            dic = new Dictionary<int, FieldrunnersWeaponData>();
            for (int i = 0; i < Datas.Length; ++i)
            {
                dic.Add(Datas[i].WeaponId, Datas[i]);
            }
        }
        FieldrunnersWeaponData data;
        if (dic.TryGetValue(weaponId, out data))
        {
            return data;
        }
        return null;
    }
}

[Serializable] // used for table data reader
public class FieldrunnersWeaponData : BaseConfigData
{
    public int WeaponId;
    public string Name;
    public int Damage;
    public int Speed;
    public int Bullet;
    public int AtkGap;
    public float Shake;
    public float ZxOffset;
    public int ZxOffsetGap;

    public float AimPointExpandDistance;
    public float AimPointExpandSpeed;
    public float AimPointShrinkSpeed;
    public int AimObjCount;
    public float AtkRange;
}
