// Stand-in for UNet's UnityEngine.Networking.NetworkClient: a client's link to the server. Connect opens
// TCP to an address of this machine (anything else fails as an unreachable server) on a background thread;
// the result arrives as MsgType.Connect or MsgType.Disconnect. Received messages go to the handler
// registered for their id, on the main thread during the frame. The host's own client is linked to the
// server in-process (ClientScene.ConnectLocalServer).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        private static readonly List<NetworkClient> s_Clients = new List<NetworkClient>();
        private readonly Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        private Inbox m_Inbox = new Inbox();
        private NetworkConnection m_Connection;

        public NetworkClient()
        {
            NetworkLoop.Ensure();
            RegisterDefaultHandlers();
        }

        /// <summary>True while any client exists (from Connect until Shutdown).</summary>
        public static bool active => s_Clients.Count > 0;

        public NetworkConnection connection => m_Connection;

        public bool isConnected => m_Connection != null && m_Connection.m_Connected;

        private void RegisterDefaultHandlers()
        {
            RegisterHandler(MsgType.Rpc, NetworkBehaviour.HandleRpc);
            RegisterHandler(MsgType.ObjectSpawn, ClientScene.OnObjectSpawn);
            RegisterHandler(MsgType.ObjectDestroy, ClientScene.OnObjectDestroy);
            RegisterHandler(MsgType.NotReady, ClientScene.OnNotReady);
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) => m_Handlers[msgType] = handler;

        public void UnregisterHandler(short msgType) => m_Handlers.Remove(msgType);

        /// <summary>Connects over TCP; only addresses of this machine are reached (others fail with Disconnect).</summary>
        public void Connect(string serverIp, int serverPort)
        {
            Disconnect();
            if (!s_Clients.Contains(this)) s_Clients.Add(this);
            m_Inbox = new Inbox();
            var conn = new TcpConnection { hostId = 0, connectionId = 1, address = serverIp, m_Handlers = m_Handlers };
            m_Connection = conn;
            Inbox inbox = m_Inbox;
            IPAddress address = NetworkLoop.ResolveLocal(serverIp);
            if (address == null)
            {
                Debug.LogError("NetworkClient.Connect: " + serverIp + " is not an address of this machine");
                inbox.Add(LinkEvent.Disconnect, conn);
                return;
            }
            var connector = new Thread(() =>
            {
                var tcp = new TcpClient(address.AddressFamily);
                try
                {
                    tcp.Connect(address, serverPort);
                }
                catch (SocketException)
                {
                    tcp.Close();
                    inbox.Add(LinkEvent.Disconnect, conn);
                    return;
                }
                conn.Start(tcp, inbox);
            }) { IsBackground = true, Name = "UNet connect" };
            connector.Start();
        }

        /// <summary>Links this client to the server of this process (the host's own client).</summary>
        internal void ConnectLocal()
        {
            Disconnect();
            if (!s_Clients.Contains(this)) s_Clients.Add(this);
            m_Inbox = new Inbox();
            m_Connection = NetworkServer.AddLocalClient(m_Inbox, m_Handlers);
            m_Inbox.Add(LinkEvent.Connect, m_Connection);
        }

        public bool Send(short msgType, MessageBase msg)
        {
            if (m_Connection == null)
            {
                Debug.LogError("NetworkClient Send with no connection");
                return false;
            }
            return m_Connection.Send(msgType, msg);
        }

        /// <summary>Closes the link (the server sees MsgType.Disconnect); the client can connect again.</summary>
        public void Disconnect()
        {
            if (m_Connection == null) return;
            m_Connection.Disconnect();
            if (ReferenceEquals(ClientScene.readyConnection, m_Connection)) ClientScene.ClearReady();
            m_Connection = null;
            m_Inbox = new Inbox();
        }

        public void Shutdown()
        {
            Disconnect();
            s_Clients.Remove(this);
        }

        public static void ShutdownAll()
        {
            foreach (NetworkClient client in s_Clients.ToArray()) client.Shutdown();
            s_Clients.Clear();
        }

        internal static void UpdateClients()
        {
            foreach (NetworkClient client in s_Clients.ToArray()) client.Update();
        }

        private void Update()
        {
            Inbox inbox = m_Inbox;
            while (inbox == m_Inbox && inbox.TryTake(out Incoming item))
            {
                if (!ReferenceEquals(item.Conn, m_Connection)) continue;
                switch (item.Kind)
                {
                    case LinkEvent.Connect:
                        item.Conn.m_Connected = true;
                        NetworkLoop.Raise(MsgType.Connect, item.Conn, m_Handlers);
                        break;
                    case LinkEvent.Disconnect:
                        item.Conn.m_Connected = false;
                        if (ReferenceEquals(ClientScene.readyConnection, item.Conn)) ClientScene.ClearReady();
                        NetworkLoop.Raise(MsgType.Disconnect, item.Conn, m_Handlers);
                        break;
                    default:
                        NetworkLoop.Dispatch(item, m_Handlers);
                        break;
                }
            }
        }
    }
}
