// Stand-in for UnityEngine.Networking.NetworkManager and NetworkStartPosition (Unity UNet), for a
// host: StartHost starts the server and a local client, whose connection (delivered on the next
// frame, as Unity's local client message is) adds the local player from playerPrefab.
// StartClient only marks the client started: nothing crosses processes here.
namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public GameObject playerPrefab;
        public bool autoCreatePlayer = true;
        public bool dontDestroyOnLoad = true;

        public NetworkClient client;
        public bool isNetworkActive;

        private void Awake()
        {
            InitializeSingleton();
        }

        private void InitializeSingleton()
        {
            if (singleton == this)
            {
                return;
            }
            if (!dontDestroyOnLoad)
            {
                singleton = this;
                return;
            }
            if (singleton != null)
            {
                Debug.Log("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will not be used.");
                Destroy(gameObject);
                return;
            }
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        private void StartServer()
        {
            InitializeSingleton();
            OnStartServer();
            // networkPort is never used and no socket is opened, whereas Unity's NetworkManager
            // listens on that port.
            NetworkServer.Listen();
            isNetworkActive = true;
            NetworkServer.SpawnObjects();
        }

        public virtual NetworkClient StartHost()
        {
            StartServer();
            networkAddress = "localhost";
            NetworkConnection conn = NetworkServer.ConnectLocalClient();
            NetworkClient localClient = new NetworkClient();
            client = localClient;
            EngineLoop.Post(() =>
            {
                if (this != null && client == localClient && NetworkServer.localConnection == conn)
                {
                    OnClientConnect(conn);
                }
            });
            return localClient;
        }

        /// <summary>
        /// Unity's StartClient connects to networkAddress and networkPort; here nothing connects,
        /// so OnClientConnect is never called for this client.
        /// </summary>
        public NetworkClient StartClient()
        {
            InitializeSingleton();
            client = new NetworkClient();
            isNetworkActive = true;
            return client;
        }

        public void StopHost()
        {
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active)
            {
                return;
            }
            OnStopServer();
            NetworkServer.Shutdown();
            isNetworkActive = false;
        }

        public void StopClient()
        {
            client = null;
            isNetworkActive = NetworkServer.active;
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStopServer()
        {
        }

        /// <summary>Default: the client gets ready and, with autoCreatePlayer, asks for its player.</summary>
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            // Only the host's local connection is made ready or given a player, while Unity's
            // default readies, and with autoCreatePlayer adds a player for, any client that
            // connects.
            if (!conn.isReady && conn == NetworkServer.localConnection)
            {
                NetworkServer.SetLocalClientReady();
            }
            if (autoCreatePlayer && NetworkServer.active && conn == NetworkServer.localConnection)
            {
                OnServerAddPlayer(conn, 0);
            }
        }

        /// <summary>Default: a copy of playerPrefab at a NetworkStartPosition (else the origin) becomes the connection's player.</summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }
            if (playerPrefab.GetComponent<NetworkIdentity>() == null)
            {
                Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab.");
                return;
            }
            // Unity's default first checks for a player already at playerControllerId, which this
            // stub skips, and takes start positions from its registered list rather than
            // FindObjectsOfType.
            NetworkStartPosition[] starts = FindObjectsOfType<NetworkStartPosition>();
            GameObject player;
            if (starts.Length > 0)
            {
                Transform start = starts[Random.Range(0, starts.Length)].transform;
                player = (GameObject)Instantiate(playerPrefab, start.position, start.rotation);
            }
            else
            {
                player = (GameObject)Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            }
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }
    }

    public class NetworkStartPosition : MonoBehaviour
    {
    }
}
