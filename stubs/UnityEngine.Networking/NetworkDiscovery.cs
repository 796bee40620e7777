// Stand-in for UNet's UnityEngine.Networking.NetworkDiscovery: LAN discovery by UDP broadcast. A server
// sends broadcastData every broadcastInterval ms (player time, during frames) to broadcastPort; a client
// listening on broadcastPort gets OnReceivedBroadcast(fromAddress, data) on the main thread for each
// datagram with the same key, version and subversion. Stand-in: the broadcast goes to this machine only
// (127.0.0.1) and the client listens on loopback; fromAddress is the sender's IPv4 address.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    [DisallowMultipleComponent]
    public class NetworkDiscovery : MonoBehaviour
    {
        private const int MaxBroadcastMsgSize = 1024;
        private static readonly List<NetworkDiscovery> s_Running = new List<NetworkDiscovery>();

        [SerializeField] private int m_BroadcastPort = 47777;
        [SerializeField] private int m_BroadcastKey = 2222;
        [SerializeField] private int m_BroadcastVersion = 1;
        [SerializeField] private int m_BroadcastSubVersion = 1;
        [SerializeField] private int m_BroadcastInterval = 1000;
        [SerializeField] private string m_BroadcastData = "HELLO";

        [NonSerialized] private bool m_Initialized;
        [NonSerialized] private UdpClient m_Socket;
        [NonSerialized] private byte[] m_Payload;
        [NonSerialized] private float m_NextSend;

        public int broadcastPort
        {
            get => m_BroadcastPort;
            set => m_BroadcastPort = value;
        }

        public int broadcastKey
        {
            get => m_BroadcastKey;
            set => m_BroadcastKey = value;
        }

        public int broadcastVersion
        {
            get => m_BroadcastVersion;
            set => m_BroadcastVersion = value;
        }

        public int broadcastSubVersion
        {
            get => m_BroadcastSubVersion;
            set => m_BroadcastSubVersion = value;
        }

        /// <summary>Milliseconds between broadcasts.</summary>
        public int broadcastInterval
        {
            get => m_BroadcastInterval;
            set => m_BroadcastInterval = value;
        }

        public string broadcastData
        {
            get => m_BroadcastData;
            set => m_BroadcastData = value;
        }

        public bool running { get; private set; }

        public bool isServer { get; private set; }

        public bool isClient { get; private set; }

        /// <summary>Must be called before StartAsServer/StartAsClient; false when broadcastData is too long.</summary>
        public bool Initialize()
        {
            if (m_BroadcastData == null || m_BroadcastData.Length >= MaxBroadcastMsgSize)
            {
                Debug.LogError("NetworkDiscovery Initialize - data too large. max is " + MaxBroadcastMsgSize);
                return false;
            }
            NetworkLoop.Ensure();
            m_Initialized = true;
            return true;
        }

        /// <summary>Starts broadcasting broadcastData (the first one during the next frame).</summary>
        public bool StartAsServer()
        {
            if (!CanStart("StartAsServer")) return false;
            var writer = new NetworkWriter();
            writer.Write(m_BroadcastKey);
            writer.Write(m_BroadcastVersion);
            writer.Write(m_BroadcastSubVersion);
            writer.Write(m_BroadcastData);
            m_Payload = writer.ToArray();
            m_Socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            m_NextSend = Time.realtimeSinceStartup;
            isServer = true;
            return Begin();
        }

        /// <summary>Listens on broadcastPort for the servers' broadcasts.</summary>
        public bool StartAsClient()
        {
            if (!CanStart("StartAsClient")) return false;
            var socket = new UdpClient();
            try
            {
                socket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                socket.Client.Bind(new IPEndPoint(IPAddress.Loopback, m_BroadcastPort));
            }
            catch (SocketException e)
            {
                socket.Close();
                Debug.LogError("NetworkDiscovery StartAsClient - cannot listen on port " + m_BroadcastPort + ": " + e.Message);
                return false;
            }
            m_Socket = socket;
            isClient = true;
            return Begin();
        }

        private bool CanStart(string what)
        {
            if (!m_Initialized)
            {
                Debug.LogError("NetworkDiscovery " + what + " - not initialized");
                return false;
            }
            if (running)
            {
                Debug.LogWarning("NetworkDiscovery " + what + " already started");
                return false;
            }
            return true;
        }

        private bool Begin()
        {
            running = true;
            s_Running.Add(this);
            return true;
        }

        public void StopBroadcast()
        {
            if (!running) return;
            s_Running.Remove(this);
            m_Socket?.Close();
            m_Socket = null;
            running = false;
            isServer = false;
            isClient = false;
        }

        /// <summary>A broadcast arrived (client). fromAddress: the sender's address; data: its broadcastData.</summary>
        public virtual void OnReceivedBroadcast(string fromAddress, string data)
        {
        }

        private void OnDestroy()
        {
            StopBroadcast();
        }

        private void Tick()
        {
            if (isServer)
            {
                if (Time.realtimeSinceStartup < m_NextSend) return;
                m_NextSend = Time.realtimeSinceStartup + m_BroadcastInterval / 1000f;
                try
                {
                    m_Socket.Send(m_Payload, m_Payload.Length, new IPEndPoint(IPAddress.Loopback, m_BroadcastPort));
                }
                catch (SocketException e)
                {
                    Debug.LogWarning("NetworkDiscovery broadcast failed: " + e.Message);
                }
                return;
            }
            while (running && m_Socket.Available > 0)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] datagram;
                try
                {
                    datagram = m_Socket.Receive(ref from);
                }
                catch (SocketException)
                {
                    return;
                }
                string data;
                try
                {
                    var reader = new NetworkReader(datagram);
                    if (reader.ReadInt32() != m_BroadcastKey || reader.ReadInt32() != m_BroadcastVersion ||
                        reader.ReadInt32() != m_BroadcastSubVersion) continue;
                    data = reader.ReadString();
                }
                catch (IndexOutOfRangeException)
                {
                    continue;
                }
                try
                {
                    // fromAddress here is a plain dotted IPv4 string, whereas UNet's
                    // NetworkDiscovery passes the IPv6-mapped form with a ::ffff: prefix.
                    OnReceivedBroadcast(from.Address.ToString(), data);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void UpdateAll()
        {
            foreach (NetworkDiscovery discovery in s_Running.ToArray())
                if (discovery.running) discovery.Tick();
        }

        internal static void StopAll()
        {
            foreach (NetworkDiscovery discovery in s_Running.ToArray()) discovery.StopBroadcast();
            s_Running.Clear();
        }
    }
}
