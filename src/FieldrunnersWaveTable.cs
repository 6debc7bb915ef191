/*
 * Wave config rows that link a wave to a gate with a time gap; MonsterID and PathID are kept as
 * strings, not numeric ids.
 */
using UnityEngine;
using System;

public class FieldrunnersWaveTable : BaseConfigDataTable<FieldrunnersWaveData>
{
    public override void Init(int length, object dataList)
    {
        base.Init(length, dataList);
    }
}

[Serializable] // used for table data reader
public class FieldrunnersWaveData : BaseConfigData
{
    public int WaveID;
    public int GateID;
    public float TimeGap;
    public string MonsterID;
    public string PathID;
}
