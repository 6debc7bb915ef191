/*
 * Serializable BaseConfigData row keyed by WeaponId, with Damage, Speed, Bullet, AtkGap, Shake,
 * ZxOffset values and aim-point expand and shrink settings.
 */
using System;

[Serializable]
public class ShotWeaponData : BaseConfigData
{
    public int WeaponId;
    public string Name;
    public int Damage;
    public int Speed;
    public int Bullet;
    public int AtkGap;
    public float Shake;
    public float ZxOffset;
    public int ZxOffsetGap;
    public float AimPointExpandDistance;
    public float AimPointExpandSpeed;
    public float AimPointShrinkSpeed;
    public int AimObjCount;
}
