/// <summary>
/// Display texts of the tank mode.
/// </summary>
public static class TankHelper
{
    /// <summary>
    /// A player's name on the HP board: side and id, e.g. "Own 3".
    /// </summary>
    public static string PlayerName(ETankGroup group, uint netId)
    {
        return group + " " + netId;
    }

    /// <summary>
    /// The rank title (军衔) of a rank number: the Name of its row in the rank table, or empty for a
    /// rank the table lacks.
    /// </summary>
    public static string Junxian(int rank)
    {
        TankPlayerRankData data = MonoSingleton<ConfigManager>.Instance.TankPlayerRankTable.GetDataById(rank);
        return data != null ? data.Name : string.Empty;
    }
}
