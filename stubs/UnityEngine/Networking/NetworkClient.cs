// Stand-in for UnityEngine.Networking.NetworkClient / NetworkConnection (Unity UNet). The host's
// local client is connected at once; a client of another process is started but never connects
// (nothing crosses processes here).
namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public int connectionId;
        public bool isReady;

        public NetworkConnection(int connectionId)
        {
            this.connectionId = connectionId;
        }
    }

    public class NetworkClient
    {
        public NetworkConnection connection { get; internal set; }

        public bool isConnected
        {
            get { return connection != null; }
        }
    }
}
