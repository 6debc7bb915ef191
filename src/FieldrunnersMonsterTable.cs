/*
 * Monster config rows with a score, hit points, attack stats, a speed and a boss flag stored as an
 * int; the table's Init forwards to the base loader and adds no lookup of its own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FieldrunnersMonsterTable : BaseConfigDataTable<FieldrunnersMonsterData>
{
    private Dictionary<int, ZombieMonsterData> dic;
    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }
}

[Serializable] // used for table data reader
public class FieldrunnersMonsterData : BaseConfigData
{
    public int Score;
    public int Hp;
    public int Atk;
    public float AtkGap;
    /// <summary>
    /// WeaponId is a float here, while FieldrunnersWeaponData keys its rows by an int WeaponId, so
    /// matching the two needs a cast.
    /// </summary>
    public float WeaponId;
    public int IsBoss;
    public string Ename;
    public float Speed;
    public float AtkDistance;
    public float AtkRate;
}
