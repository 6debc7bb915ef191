/*
 * Shot-mode definitions: monster kinds start at 1 and weapon kinds at 0, an internal weapon
 * interface, and structs that pair a network id with health or score.
 */
using UnityEngine;
using UnityEngine.Networking;

//怪物类型定义
public enum ShotMonsterType
{
    ShotEnemy_01 = 1,
    ShotEnemy_02 = 2,
    ShotEnemy_03 = 3,
    ShotEnemy_04 = 4,
}

//武器类型
public enum ShotWeaponType
{
    ShotGun_01 = 0,
    ShotGun_02 = 1,
    ShotGun_03 = 2,
}

//武器接口，命令模式
interface ShotIWeapon
{
    void Fire(NetworkInstanceId netId);
    void StopFire();
    void Switch();
    void InitData(ShotWeaponData data, NetworkInstanceId netId);
}

//玩家生命值
public struct ShotPlayerHpData
{
    public uint NetId;
    public int Hp;
    public int MaxHp;
}

//得分信息
public struct ShotWinInfo
{
    public uint NetId;
    public int Score;
}
