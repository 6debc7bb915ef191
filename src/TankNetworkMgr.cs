using UnityEngine.Networking;

/// <summary>
/// The tank mode's network manager: hosts a room and announces it on the LAN, listens for
/// rooms, and joins the one picked. Its rooms use game ports in [PORT1, PORT2), which sets them
/// apart from the other modes' rooms in the list.
/// The side picked (group) is already TankGame.Group when these are called; the local player's tank
/// sends it to the server when it starts.
/// </summary>
public class TankNetworkMgr : NetworkManager
{
    public const int PORT1 = 7797;
    public const int PORT2 = 7807;

    public void StartAsHost(ETankGroup group)
    {
        networkPort = PORT1;
        StartHost();
        NetworkDiscovery discovery = FindObjectOfType<TankClientDiscovery>();
        if (discovery.running)
        {
            discovery.StopBroadcast();
        }
        discovery.useNetworkManager = true;
        discovery.Initialize();
        discovery.StartAsServer();
    }

    /// <summary>
    /// A new room: no player names given yet.
    /// </summary>
    public override void OnStartServer()
    {
        (MonoSingleton<TankGameBase>.Instance as TankGame).InitPlayerDic();
    }

    /// <summary>
    /// A closed room is no longer announced.
    /// </summary>
    public override void OnStopServer()
    {
        NetworkDiscovery discovery = FindObjectOfType<TankClientDiscovery>();
        if (discovery != null && discovery.running)
        {
            discovery.StopBroadcast();
        }
    }

    public void StartupClient(ETankGroup group)
    {
        StartClient();
    }

    public void ListenerRoom()
    {
        NetworkDiscovery discovery = FindObjectOfType<TankClientDiscovery>();
        if (!discovery.running)
        {
            discovery.Initialize();
            discovery.StartAsClient();
        }
    }
}
