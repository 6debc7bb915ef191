using UnityEngine.Networking;

/// <summary>
/// The zombie mode's network manager: hosts a room and announces it on the LAN, listens for
/// rooms, and joins the one picked. Its rooms use game ports in [PORT1, PORT2), which sets them
/// apart from the other modes' rooms in the list.
/// </summary>
public class ZombieNetworkMgr : NetworkManager
{
    public const int PORT1 = 7787;
    public const int PORT2 = 7797;

    public void StartAsHost()
    {
        networkPort = PORT1;
        StartHost();
        NetworkDiscovery discovery = FindObjectOfType<ZombieClientDiscovery>();
        if (discovery.running)
        {
            discovery.StopBroadcast();
        }
        discovery.useNetworkManager = true;
        discovery.Initialize();
        discovery.StartAsServer();
    }

    public void StartupClient()
    {
        StartClient();
    }

    public void ListenerRoom()
    {
        NetworkDiscovery discovery = FindObjectOfType<ZombieClientDiscovery>();
        if (!discovery.running)
        {
            discovery.Initialize();
            discovery.StartAsClient();
        }
    }
}
