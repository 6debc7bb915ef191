using UnityEngine;

/// <summary>
/// 连杀信息
/// </summary>
public struct ZombieComboMsg {
    /// <summary>
    /// Combo data for the player with this NetId.
    /// </summary>
    public uint NetId;
    public ZombieCombData Data;
}
