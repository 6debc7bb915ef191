/*
 * Zombie-mode hit record, the same as HitPlayerInfo but without its Rate vector.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 被击中的玩家信息
/// </summary>
public struct ZombieHitPlayerInfo
{
    public int Atk;
    public int currentHealth;
    public NetworkInstanceId netId;
    public bool IsHitHead;
}
