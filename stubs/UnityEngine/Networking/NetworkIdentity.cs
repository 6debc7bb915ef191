// Stand-in for UnityEngine.Networking.NetworkIdentity (Unity UNet): an object's network id and
// roles. On this host every spawned object is the server's and the local client's.
using System;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Tracks only netId and the server, client and local-player roles; Unity's NetworkIdentity
    /// also carries authority, asset and scene ids and observers, which this stub lacks.
    /// </summary>
    public sealed class NetworkIdentity : MonoBehaviour
    {
        private NetworkInstanceId m_NetId;
        private bool m_IsServer;
        private bool m_IsClient;
        private bool m_IsLocalPlayer;
        internal bool sceneObject;

        public NetworkInstanceId netId
        {
            get { return m_NetId; }
        }

        public bool isServer
        {
            get { return m_IsServer && NetworkServer.active; }
        }

        public bool isClient
        {
            get { return m_IsClient; }
        }

        public bool isLocalPlayer
        {
            get { return m_IsLocalPlayer; }
        }

        internal void StartServer(NetworkInstanceId id)
        {
            m_NetId = id;
            m_IsServer = true;
            ForEach(b => b.OnStartServer(), "OnStartServer");
        }

        internal void StartClient()
        {
            if (m_IsClient)
            {
                return;
            }
            m_IsClient = true;
            ForEach(b => b.OnStartClient(), "OnStartClient");
        }

        internal void SetLocalPlayer()
        {
            m_IsLocalPlayer = true;
        }

        internal void StartLocalPlayer()
        {
            ForEach(b => b.OnStartLocalPlayer(), "OnStartLocalPlayer");
        }

        /// <summary>Back to the unspawned state (netId 0, no roles).</summary>
        internal void ResetState()
        {
            m_NetId = new NetworkInstanceId(0);
            m_IsServer = m_IsClient = m_IsLocalPlayer = false;
        }

        private void ForEach(Action<NetworkBehaviour> callback, string name)
        {
            foreach (NetworkBehaviour b in GetComponents<NetworkBehaviour>())
            {
                try
                {
                    callback(b);
                }
                catch (Exception e)
                {
                    Debug.LogError("Exception in " + name + ":" + e.Message + " " + e.StackTrace);
                }
            }
        }
    }
}
