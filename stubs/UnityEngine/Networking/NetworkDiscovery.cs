// Stand-in for UnityEngine.Networking.NetworkDiscovery and NetworkBroadcastResult (Unity UNet):
// LAN discovery on loopback UDP only. A server sends its broadcastData every broadcastInterval ms
// to 127.0.0.1:broadcastPort; a client binds that port, receives on a background thread and
// delivers each broadcast on the main loop (EngineLoop.Post).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
    public struct NetworkBroadcastResult
    {
        public string serverAddress;
        public byte[] broadcastData;
    }

    public class NetworkDiscovery : MonoBehaviour
    {
        private const int kMaxBroadcastMsgSize = 1024;
        private const int kHeaderSize = 12;

        public int broadcastPort = 47777;
        public int broadcastKey = 2222;
        public int broadcastVersion = 1;
        public int broadcastSubVersion = 1;
        public int broadcastInterval = 1000;
        public bool useNetworkManager;
        public string broadcastData = "HELLO";

        private byte[] m_MsgOutBuffer;
        private bool m_Initialized;
        private UdpClient m_Socket;
        private Timer m_Timer;
        private volatile int m_Session;
        private static readonly List<NetworkDiscovery> s_Running = new List<NetworkDiscovery>();

        public bool running { get; private set; }

        public bool isServer { get; private set; }

        public bool isClient { get; private set; }

        public Dictionary<string, NetworkBroadcastResult> broadcastsReceived { get; private set; }

        /// <summary>Takes broadcastData (with useNetworkManager: "NetworkManager:address:port") as the message to send.</summary>
        public bool Initialize()
        {
            if (broadcastData.Length >= kMaxBroadcastMsgSize)
            {
                Debug.LogError("NetworkDiscovery Initialize - data too large. max is " + kMaxBroadcastMsgSize);
                return false;
            }
            if (useNetworkManager && NetworkManager.singleton != null)
            {
                broadcastData = "NetworkManager:" + NetworkManager.singleton.networkAddress + ":" + NetworkManager.singleton.networkPort;
            }
            m_MsgOutBuffer = new byte[broadcastData.Length * sizeof(char)];
            Buffer.BlockCopy(broadcastData.ToCharArray(), 0, m_MsgOutBuffer, 0, m_MsgOutBuffer.Length);
            m_Initialized = true;
            return true;
        }

        public bool StartAsServer()
        {
            if (running)
            {
                Debug.LogWarning("NetworkDiscovery StartAsServer already started");
                return false;
            }
            if (m_MsgOutBuffer == null)
            {
                Debug.LogError("NetworkDiscovery StartAsServer, NetworkDiscovery is not initialized");
                return false;
            }
            UdpClient socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            byte[] packet = new byte[kHeaderSize + m_MsgOutBuffer.Length];
            BitConverter.GetBytes(broadcastKey).CopyTo(packet, 0);
            BitConverter.GetBytes(broadcastVersion).CopyTo(packet, 4);
            BitConverter.GetBytes(broadcastSubVersion).CopyTo(packet, 8);
            m_MsgOutBuffer.CopyTo(packet, kHeaderSize);
            // Unlike Unity, which broadcasts on the local network, this reaches only listeners on
            // the same machine.
            IPEndPoint target = new IPEndPoint(IPAddress.Loopback, broadcastPort);
            m_Socket = socket;
            m_Timer = new Timer(_ =>
            {
                try
                {
                    socket.Send(packet, packet.Length, target);
                }
                catch (Exception)
                {
                }
            }, null, 0, Math.Max(1, broadcastInterval));
            running = true;
            isServer = true;
            s_Running.Add(this);
            return true;
        }

        public bool StartAsClient()
        {
            if (running)
            {
                Debug.LogWarning("NetworkDiscovery StartAsClient already started");
                return false;
            }
            if (!m_Initialized)
            {
                Debug.LogError("NetworkDiscovery StartAsClient, NetworkDiscovery is not initialized");
                return false;
            }
            UdpClient socket;
            try
            {
                socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, broadcastPort));
            }
            catch (SocketException)
            {
                Debug.LogError("NetworkDiscovery StartAsClient - addHost failed");
                return false;
            }
            m_Socket = socket;
            broadcastsReceived = new Dictionary<string, NetworkBroadcastResult>();
            running = true;
            isClient = true;
            s_Running.Add(this);
            int session = ++m_Session;
            int key = broadcastKey, version = broadcastVersion, subVersion = broadcastSubVersion;
            new Thread(() => Receive(socket, session, key, version, subVersion)) { IsBackground = true, Name = "NetworkDiscovery" }.Start();
            return true;
        }

        private void Receive(UdpClient socket, int session, int key, int version, int subVersion)
        {
            while (true)
            {
                IPEndPoint from = null;
                byte[] packet;
                try
                {
                    packet = socket.Receive(ref from);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    if (session != m_Session)
                    {
                        return;
                    }
                    continue;
                }
                if (packet.Length < kHeaderSize || BitConverter.ToInt32(packet, 0) != key
                    || BitConverter.ToInt32(packet, 4) != version || BitConverter.ToInt32(packet, 8) != subVersion)
                {
                    continue;
                }
                byte[] data = new byte[packet.Length - kHeaderSize];
                Buffer.BlockCopy(packet, kHeaderSize, data, 0, data.Length);
                string fromAddress = "::ffff:" + from.Address.MapToIPv4();
                EngineLoop.Post(() => Deliver(session, fromAddress, data));
            }
        }

        private void Deliver(int session, string fromAddress, byte[] data)
        {
            if (this == null || !isClient || session != m_Session)
            {
                return;
            }
            broadcastsReceived[fromAddress] = new NetworkBroadcastResult { serverAddress = fromAddress, broadcastData = data };
            char[] chars = new char[data.Length / sizeof(char)];
            Buffer.BlockCopy(data, 0, chars, 0, chars.Length * sizeof(char));
            OnReceivedBroadcast(fromAddress, new string(chars));
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data)
        {
        }

        public void StopBroadcast()
        {
            if (!running)
            {
                Debug.LogWarning("NetworkDiscovery StopBroadcast not started");
                return;
            }
            if (m_Timer != null)
            {
                m_Timer.Dispose();
                m_Timer = null;
            }
            m_Socket.Close();
            m_Socket = null;
            m_Session++;
            running = false;
            isServer = false;
            isClient = false;
            m_Initialized = false;
            broadcastsReceived = null;
            s_Running.Remove(this);
        }

        internal static void StopAll()
        {
            foreach (NetworkDiscovery d in s_Running.ToArray())
            {
                d.StopBroadcast();
            }
        }

        private void OnDestroy()
        {
            if (running)
            {
                StopBroadcast();
            }
        }
    }
}
