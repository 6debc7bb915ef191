/*
 * Serializable BaseConfigData row holding Score, Hp, Atk, AtkGap, float WeaponId, IsBoss and
 * Ename.
 */
using System;

[Serializable]
public class ShotMonsterData : BaseConfigData
{
    public int Score;
    public int Hp;
    public int Atk;
    public float AtkGap;
    public float WeaponId;
    public int IsBoss;
    public string Ename;
}
