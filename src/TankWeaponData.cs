/*
 * Serializable BaseConfigData row keyed by WeaponId, with Damage, Bullet and MaxBullet counts,
 * float AtkGap, Shake, aim-point settings and AtkRange.
 */
using System;

[Serializable]
public class TankWeaponData : BaseConfigData
{
    public int WeaponId;
    public string Name;
    public int Damage;
    public int Speed;
    public int Bullet;
    public int MaxBullet;
    public float AtkGap;
    public float Shake;
    public float ZxOffset;
    public int ZxOffsetGap;
    public float AimPointExpandDistance;
    public float AimPointExpandSpeed;
    public float AimPointShrinkSpeed;
    public int AimObjCount;
    public float AtkRange;
}
