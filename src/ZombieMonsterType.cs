/*
 * Zombie monster kinds; members after the first count up, giving 1 through 6.
 */
#region

using UnityEngine;

#endregion

//怪物类型定义
public enum ZombieMonsterType {
    ZombieEnemy_01 = 1,
    ZombieEnemy_02,
    ZombieEnemy_03,
    ZombieEnemy_04,
    ZombieEnemy_05,
    ZombieEnemy_06,
}
