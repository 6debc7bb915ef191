// Stand-in for UnityEngine.Networking.NetworkClient / NetworkConnection (Unity UNet): the client a
// NetworkManager starts, and the connection of the host's local client (nothing crosses processes here).
namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public bool isReady;
    }

    public class NetworkClient
    {
    }
}
