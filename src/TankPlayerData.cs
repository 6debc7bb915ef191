/*
 * Serializable BaseConfigData row with Name, Hp, Speed, Gun and CombKillDelta.
 */
using System;

[Serializable]
public class TankPlayerData : BaseConfigData
{
    public string Name;
    public int Hp;
    public float Speed;
    public int Gun;
    public int CombKillDelta;
}
