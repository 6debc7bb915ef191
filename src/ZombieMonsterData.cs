/*
 * Serializable BaseConfigData row with Score, Hp, Atk, AtkGap, float WeaponId, IsBoss, Ename,
 * Speed, AtkDistance and AtkRate.
 */
using System;

[Serializable]
public class ZombieMonsterData : BaseConfigData
{
    public int Score;
    public int Hp;
    public int Atk;
    public float AtkGap;
    public float WeaponId;
    public int IsBoss;
    public string Ename;
    public float Speed;
    public float AtkDistance;
    public float AtkRate;
}
