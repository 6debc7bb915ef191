/*
 * Per-gate config rows read by the table reader: a name, hit points, a kill count, a gun, four
 * numbered role columns plus RoleN, and a float delta; Init just calls the base loader.
 */
using UnityEngine;
using System;

public class FieldrunnersGateTable : BaseConfigDataTable<FieldrunnersGateData>
{
    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }
}

[Serializable] // used for table data reader
public class FieldrunnersGateData : BaseConfigData
{
    public string Name;
    public int Hp;
    public int KillCount;
    public int Gun;
    public string Ename;
    public string Role1;
    public string Role2;
    public string Role3;
    public string Role4;
    public string RoleN;
    public float CombKillDelta;
}
