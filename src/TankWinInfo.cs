using UnityEngine;

/// <summary>
/// 得分信息
/// </summary>
public struct TankWinInfo {
    /// <summary>
    /// Kill count credited to the player with this NetId.
    /// </summary>
    public uint NetId;
    public int KillCount;
    public string Name;
    
}
/// <summary>
/// 排名信息
/// </summary>
public struct TankChartInfo {
    public uint NetId;
    /// <summary>
    /// Rank position for the player with this NetId.
    /// </summary>
    public int Placing;
}
