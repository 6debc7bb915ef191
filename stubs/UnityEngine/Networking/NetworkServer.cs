// Stand-in for UnityEngine.Networking.NetworkServer (Unity UNet), for a host: spawned objects get
// a netId and run OnStartServer, then OnStartClient on the host's local client.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        private static uint s_NextNetId = 1;
        private static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        private static readonly List<NetworkIdentity> s_DormantSceneObjects = new List<NetworkIdentity>();

        public static bool active { get; private set; }

        public static bool localClientActive { get; private set; }

        internal static NetworkConnection localConnection { get; private set; }

        internal static void Listen()
        {
            active = true;
            foreach (NetworkInstanceId gone in s_Objects.Where(o => o.Value == null).Select(o => o.Key).ToList())
            {
                s_Objects.Remove(gone);
            }
        }

        internal static NetworkConnection ConnectLocalClient()
        {
            localClientActive = true;
            localConnection = new NetworkConnection();
            return localConnection;
        }

        /// <summary>The host's client is ready: every object spawned so far starts on it.</summary>
        internal static void SetLocalClientReady()
        {
            localConnection.isReady = true;
            foreach (NetworkIdentity id in s_Objects.Values.ToList())
            {
                if (id != null)
                {
                    id.StartClient();
                }
            }
        }

        public static void Spawn(GameObject obj)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return;
            }
            if (id.netId.Value == 0)
            {
                NetworkInstanceId netId = new NetworkInstanceId(s_NextNetId++);
                s_Objects[netId] = id;
                id.StartServer(netId);
            }
            if (localClientActive && localConnection.isReady)
            {
                id.StartClient();
            }
        }

        public static void Destroy(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id == null)
            {
                Debug.LogError("DestroyObject: " + obj + " has no NetworkIdentity");
                return;
            }
            s_Objects.Remove(id.netId);
            id.ResetState();
            Object.Destroy(obj);
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            NetworkIdentity id = player.GetComponent<NetworkIdentity>();
            if (id == null)
            {
                Debug.LogError("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player);
                return false;
            }
            bool local = conn == localConnection;
            if (local)
            {
                id.SetLocalPlayer();
            }
            Spawn(player);
            if (local)
            {
                id.StartLocalPlayer();
            }
            return true;
        }

        /// <summary>
        /// Spawns the scene's NetworkIdentity objects that are not spawned yet, re-activating those
        /// a previous Shutdown deactivated.
        /// </summary>
        public static bool SpawnObjects()
        {
            if (!active)
            {
                return false;
            }
            foreach (NetworkIdentity id in s_DormantSceneObjects)
            {
                if (id != null)
                {
                    id.gameObject.SetActive(true);
                }
            }
            s_DormantSceneObjects.Clear();
            foreach (NetworkIdentity id in Object.FindObjectsOfType<NetworkIdentity>())
            {
                if (id.netId.Value == 0)
                {
                    id.sceneObject = true;
                    Spawn(id.gameObject);
                }
            }
            return true;
        }

        /// <summary>
        /// Stops the server and its local client: spawned objects are destroyed, scene objects go back
        /// to unspawned and inactive, as Unity's host does on stopping.
        /// </summary>
        public static void Shutdown()
        {
            foreach (NetworkIdentity id in s_Objects.Values.ToList())
            {
                if (id == null)
                {
                    continue;
                }
                id.ResetState();
                if (id.sceneObject)
                {
                    id.gameObject.SetActive(false);
                    s_DormantSceneObjects.Add(id);
                }
                else
                {
                    Object.Destroy(id.gameObject);
                }
            }
            Forget();
        }

        /// <summary>
        /// Engine reset (stand-in only, for EngineLoop.Reset): forgets the server's state without
        /// touching objects, drops the manager singleton and closes the discovery sockets.
        /// </summary>
        internal static void Reset()
        {
            Forget();
            s_DormantSceneObjects.Clear();
            NetworkManager.singleton = null;
            NetworkDiscovery.StopAll();
        }

        // No spawned objects, no server, no local client.
        private static void Forget()
        {
            s_Objects.Clear();
            s_NextNetId = 1;
            active = false;
            localClientActive = false;
            localConnection = null;
        }
    }
}
