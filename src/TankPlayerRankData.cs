/*
 * Serializable row with Name, NeedScore, Hp, Speed, Atk, AtkSpd and BeKillScore.
 */
using System;

[Serializable]
public class TankPlayerRankData : BaseConfigData
{
    public string Name;
    public int NeedScore;
    public int Hp;
    public float Speed;
    public int Atk;
    public int AtkSpd;
    public float BeKillScore;
}
