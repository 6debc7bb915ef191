using UnityEngine;

/// <summary>
/// 连杀信息
/// </summary>
public struct TankComboMsg {
    /// <summary>
    /// Combo data for the player with this NetId.
    /// </summary>
    public uint NetId;
    public TankCombData Data;
}
