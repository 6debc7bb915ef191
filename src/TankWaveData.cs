/*
 * Serializable row linking WaveID and GateID, with string MonsterID and PathID.
 */
using System;

[Serializable]
public class TankWaveData : BaseConfigData
{
    public int WaveID;
    public int GateID;
    public float TimeGap;
    public string MonsterID;
    public string PathID;
}
