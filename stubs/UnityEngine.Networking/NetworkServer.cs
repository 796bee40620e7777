// Stand-in for UNet's UnityEngine.Networking.NetworkServer: the server side, static. Listen opens a TCP
// listener on this machine (loopback; port 0 picks a free port, read back from listenPort); the host's own
// client joins in-process (ClientScene.ConnectLocalServer). Received messages go to the handler registered
// for their id, on the main thread during the frame. Spawn gives an object a netId and replicates it to
// the ready clients, which create it from the prefab registered with the same asset id.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Every member shares one static state: the connection list, the handler table, the netId map
    /// and a single Inbox. The accept thread and the connections only post to the current Inbox,
    /// and Update drains it on the main thread, so handlers and these lists are touched there
    /// alone. Listen and Shutdown each install a fresh Inbox. Update stops as soon as the Inbox it
    /// began on has been replaced, so events from an old listener, or queued behind a handler that
    /// restarts or shuts down the server, are dropped.
    /// </summary>
    public sealed class NetworkServer
    {
        /// <summary>
        /// Unlike UNet, whose connections list is indexed by connection id and can hold null slots,
        /// this list holds only live connections in connect order, so code iterating it meets no
        /// nulls.
        /// </summary>
        private static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
        private static readonly ReadOnlyCollection<NetworkConnection> s_ReadOnly = s_Connections.AsReadOnly();
        private static readonly Dictionary<short, NetworkMessageDelegate> s_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        private static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        private static Inbox s_Inbox = new Inbox();
        private static TcpListener s_Listener;
        private static int s_NextConnectionId;
        private static uint s_NextNetId = 1;

        private NetworkServer()
        {
        }

        public static bool active { get; private set; }

        public static bool localClientActive { get; private set; }

        /// <summary>The port listened on (the one picked when Listen was given 0).</summary>
        public static int listenPort { get; private set; }

        /// <summary>The connected clients (the host's own client included, with id 0).</summary>
        public static ReadOnlyCollection<NetworkConnection> connections => s_ReadOnly;

        /// <summary>Listens on 127.0.0.1 (the stand-in serves this machine only); 0 picks a free port.</summary>
        public static bool Listen(int serverPort) => Listen("127.0.0.1", serverPort);

        public static bool Listen(string ipAddress, int serverPort)
        {
            IPAddress address = NetworkLoop.ResolveLocal(ipAddress);
            if (address == null)
            {
                Debug.LogError("NetworkServer.Listen: " + ipAddress + " is not an address of this machine");
                return false;
            }
            if (active) Shutdown();
            NetworkLoop.Ensure();
            var listener = new TcpListener(address, serverPort);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                Debug.LogError("NetworkServer.Listen: cannot listen on port " + serverPort + ": " + e.Message);
                return false;
            }
            s_Listener = listener;
            s_Inbox = new Inbox();
            listenPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            active = true;
            RegisterDefaultHandlers();
            Inbox inbox = s_Inbox;
            var acceptor = new Thread(() => AcceptLoop(listener, inbox)) { IsBackground = true, Name = "UNet accept" };
            acceptor.Start();
            return true;
        }

        private static void AcceptLoop(TcpListener listener, Inbox inbox)
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    var conn = new TcpConnection
                    {
                        hostId = 0,
                        connectionId = Interlocked.Increment(ref s_NextConnectionId),
                        address = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString(),
                        m_Handlers = s_Handlers
                    };
                    conn.Start(client, inbox);
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                // the listener was stopped
            }
        }

        private static void RegisterDefaultHandlers()
        {
            RegisterHandler(MsgType.Ready, msg => SetClientReady(msg.conn));
            RegisterHandler(MsgType.Command, NetworkBehaviour.HandleCommand);
        }

        /// <summary>Joins the host's own client in-process; the server sees it as connection 0.</summary>
        internal static LocalConnection AddLocalClient(Inbox clientInbox, Dictionary<short, NetworkMessageDelegate> clientHandlers)
        {
            var toClient = new LocalConnection { hostId = -1, connectionId = 0, address = "localClient", m_Handlers = s_Handlers, m_Connected = true };
            var toServer = new LocalConnection { hostId = -1, connectionId = 0, address = "localServer", m_Handlers = clientHandlers, m_Connected = true };
            toClient.m_Peer = toServer;
            toClient.m_PeerInbox = clientInbox;
            toServer.m_Peer = toClient;
            toServer.m_PeerInbox = s_Inbox;
            localClientActive = true;
            s_Inbox.Add(LinkEvent.Connect, toClient);
            return toServer;
        }

        /// <summary>Empties the inbox: connects, messages to their handlers, disconnects.</summary>
        internal static void Update()
        {
            if (!active) return;
            Inbox inbox = s_Inbox;
            while (active && inbox == s_Inbox && inbox.TryTake(out Incoming item))
            {
                switch (item.Kind)
                {
                    case LinkEvent.Connect:
                        item.Conn.m_Connected = true;
                        s_Connections.Add(item.Conn);
                        NetworkLoop.Raise(MsgType.Connect, item.Conn, s_Handlers);
                        break;
                    case LinkEvent.Disconnect:
                        if (!s_Connections.Remove(item.Conn)) break;
                        item.Conn.m_Connected = false;
                        item.Conn.isReady = false;
                        if (item.Conn.connectionId == 0) localClientActive = false;
                        foreach (NetworkIdentity identity in s_Objects.Values)
                            if (identity.m_Owner == item.Conn) identity.m_Owner = null;
                        NetworkLoop.Raise(MsgType.Disconnect, item.Conn, s_Handlers);
                        break;
                    default:
                        if (s_Connections.Contains(item.Conn)) NetworkLoop.Dispatch(item, s_Handlers);
                        break;
                }
            }
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) => s_Handlers[msgType] = handler;

        public static void UnregisterHandler(short msgType) => s_Handlers.Remove(msgType);

        public static bool SendToAll(short msgType, MessageBase msg)
        {
            bool result = true;
            foreach (NetworkConnection conn in s_Connections.ToArray()) result &= conn.Send(msgType, msg);
            return result;
        }

        public static void SendToClient(int connectionId, short msgType, MessageBase msg)
        {
            NetworkConnection conn = s_Connections.Find(c => c.connectionId == connectionId);
            if (conn == null)
            {
                Debug.LogError("Failed to send message to connection ID '" + connectionId + "', not found in connection list");
                return;
            }
            conn.Send(msgType, msg);
        }

        internal static void SendWriterToReady(NetworkWriter writer, int channelId)
        {
            byte[] bytes = writer.ToArray();
            foreach (NetworkConnection conn in s_Connections.ToArray())
                if (conn.isReady) conn.SendBytes(bytes, bytes.Length, channelId);
        }

        /// <summary>Marks the client ready and sends it every spawned object.</summary>
        public static void SetClientReady(NetworkConnection conn)
        {
            if (conn == null || conn.isReady) return;
            conn.isReady = true;
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(s_Objects.Values))
                if (identity != null) conn.Send(MsgType.ObjectSpawn, new SpawnMessage(identity, conn));
        }

        /// <summary>Marks the client not ready (it gets no spawns nor RPCs) and tells it so.</summary>
        public static void SetClientNotReady(NetworkConnection conn)
        {
            if (conn == null || !conn.isReady) return;
            conn.isReady = false;
            conn.Send(MsgType.NotReady, new EmptyMessage());
        }

        public static void Spawn(GameObject obj) => SpawnObject(obj, null);

        public static bool SpawnWithClientAuthority(GameObject obj, NetworkConnection conn)
        {
            if (conn == null || !s_Connections.Contains(conn))
            {
                Debug.LogError("SpawnWithClientAuthority: connection is not a client of this server");
                return false;
            }
            return SpawnObject(obj, conn);
        }

        private static bool SpawnObject(GameObject obj, NetworkConnection owner)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return false;
            }
            NetworkIdentity identity = obj == null ? null : obj.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return false;
            }
            if (identity.netId.IsEmpty()) identity.m_NetId = new NetworkInstanceId(s_NextNetId++);
            identity.m_IsServer = true;
            identity.m_Owner = owner;
            identity.m_HasAuthority = owner == null || owner.connectionId == 0 && localClientActive;
            s_Objects[identity.netId] = identity;
            foreach (NetworkConnection conn in s_Connections.ToArray())
                if (conn.isReady) conn.Send(MsgType.ObjectSpawn, new SpawnMessage(identity, conn));
            return true;
        }

        /// <summary>Removes the object from the clients (they destroy their copies) and destroys it here.</summary>
        public static void Destroy(GameObject obj)
        {
            UnSpawn(obj);
            if (obj != null) Object.Destroy(obj);
        }

        /// <summary>Removes the object from the clients and forgets its netId here, keeping the object.</summary>
        public static void UnSpawn(GameObject obj)
        {
            NetworkIdentity identity = obj == null ? null : obj.GetComponent<NetworkIdentity>();
            if (identity == null || !s_Objects.Remove(identity.netId)) return;
            var writer = new NetworkWriter();
            writer.StartMessage(MsgType.ObjectDestroy);
            writer.Write(identity.netId);
            writer.FinishMessage();
            SendWriterToReady(writer, 0);
            identity.m_IsServer = false;
            identity.m_Owner = null;
        }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            NetworkIdentity identity = FindIdentity(netId);
            return identity == null ? null : identity.gameObject;
        }

        internal static NetworkIdentity FindIdentity(NetworkInstanceId netId)
        {
            if (!s_Objects.TryGetValue(netId, out NetworkIdentity identity) || identity == null) return null;
            return identity;
        }

        internal static void Forget(NetworkIdentity identity)
        {
            if (s_Objects.TryGetValue(identity.netId, out NetworkIdentity known) && ReferenceEquals(known, identity))
                s_Objects.Remove(identity.netId);
        }

        public static void DisconnectAll()
        {
            foreach (NetworkConnection conn in s_Connections.ToArray()) conn.Disconnect();
            s_Connections.Clear();
            localClientActive = false;
        }

        /// <summary>Stops listening, drops every connection and handler, forgets the spawned objects.</summary>
        public static void Shutdown()
        {
            if (s_Listener != null)
            {
                s_Listener.Stop();
                s_Listener = null;
            }
            DisconnectAll();
            foreach (NetworkIdentity identity in s_Objects.Values)
                if (identity != null)
                {
                    identity.m_IsServer = false;
                    identity.m_Owner = null;
                }
            s_Objects.Clear();
            s_Handlers.Clear();
            s_Inbox = new Inbox();
            active = false;
            listenPort = 0;
        }

        internal static void Reset()
        {
            Shutdown();
            s_NextNetId = 1;
        }
    }
}
