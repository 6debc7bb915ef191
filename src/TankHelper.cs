using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Display texts of the tank mode, and its networked effects.
/// </summary>
public static class TankHelper
{
    /// <summary>
    /// A player's name as the HP board and the tips show it: the name the server gave the tank with
    /// that netId (else the netId), in its side's colour, blue for Own and red for Enemy.
    /// </summary>
    public static string PlayerName(ETankGroup group, uint netId)
    {
        TankPlayerController player = (MonoSingleton<TankGameBase>.Instance as TankGame).GetPlayerByNetId(new NetworkInstanceId(netId));
        string name = player != null && !string.IsNullOrEmpty(player.playerName) ? player.playerName : netId.ToString();
        return (group == ETankGroup.Own ? "[0080FF]" : "[FF4040]") + name + "[-]";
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

    /// <summary>
    /// Server: the effect Effects/name at pos under EffectRoot, spawned for every client.
    /// </summary>
    public static void CreateEffect(string name, Vector3 pos)
    {
        GameObject eff = MonoSingleton<ResourceManager>.Instance.InstBundleRes(FileIdType.TankGame, "Effects/" + name);
        eff.transform.SetParent((MonoSingleton<TankGameBase>.Instance as TankGame).EffectRoot);
        eff.transform.position = pos;
        NetworkServer.Spawn(eff);
    }
}
