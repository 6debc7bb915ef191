/*
 * Serializable BaseConfigData row with Name, Type, Rank, Hp, Bomb, float rate fields, CdTime, and
 * Params and Tips strings.
 */
using System;

[Serializable]
public class TankGoodsData : BaseConfigData
{
    public string Name;
    public int Type;
    public int Hp;
    public int Bomb;
    public int Rank;
    public float AtkRate;
    public float SpeedRate;
    public float AtkSpdRate;
    public float DefenseRate;
    public float CdTime;
    public string Params;
    public string Tips;
}
