/// <summary>
/// 得分信息: one row of the zombie mode's result list, sent to every player at the end.
/// </summary>
public struct ZombieWinInfo
{
    public uint NetId;
    public int KillCount;
    public string Name;
}
