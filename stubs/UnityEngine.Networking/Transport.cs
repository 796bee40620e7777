// Part of the UNet stand-in (internal, not Unity API): the transport under NetworkServer/NetworkClient and
// the per-frame dispatch. Remote links are TCP on this machine: each message travels as a frame
// [int32 length][byte channel][message]; a background thread per socket reads frames into the owner's
// inbox. The host's own client is linked in-process (LocalConnection). Inboxes are emptied once a frame on
// the main thread (UnityPlayer.BeforeUpdate), where the handlers run. UnityPlayer.Reset shuts it all down.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
    internal enum LinkEvent
    {
        Connect,
        Data,
        Disconnect
    }

    internal struct Incoming
    {
        public LinkEvent Kind;
        public NetworkConnection Conn;
        public byte[] Data;
        public int Channel;
    }

    /// <summary>What a client or the server received and has not handled yet.</summary>
    internal sealed class Inbox
    {
        private readonly ConcurrentQueue<Incoming> m_Queue = new ConcurrentQueue<Incoming>();

        public void Add(LinkEvent kind, NetworkConnection conn, byte[] data = null, int channel = 0) =>
            m_Queue.Enqueue(new Incoming { Kind = kind, Conn = conn, Data = data, Channel = channel });

        public bool TryTake(out Incoming item) => m_Queue.TryDequeue(out item);
    }

    internal static class NetworkLoop
    {
        private static bool s_Hooked;

        /// <summary>Joins the player loop and Reset (once).</summary>
        internal static void Ensure()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            UnityPlayer.BeforeUpdate += Tick;
            UnityPlayer.Resetting += ResetAll;
        }

        private static void Tick()
        {
            NetworkServer.Update();
            NetworkClient.UpdateClients();
            NetworkDiscovery.UpdateAll();
        }

        private static void ResetAll()
        {
            NetworkDiscovery.StopAll();
            NetworkClient.ShutdownAll();
            NetworkServer.Reset();
            ClientScene.Reset();
            NetworkManager.singleton = null;
        }

        /// <summary>Runs the handler registered for a received message (header: ushort size, short type).</summary>
        internal static void Dispatch(Incoming item, Dictionary<short, NetworkMessageDelegate> handlers)
        {
            if (item.Data == null || item.Data.Length < 4) return;
            short type = BinaryPrimitives.ReadInt16LittleEndian(new ReadOnlySpan<byte>(item.Data, 2, 2));
            var msg = new NetworkMessage
            {
                msgType = type,
                conn = item.Conn,
                reader = new NetworkReader(item.Data, 4, item.Data.Length),
                channelId = item.Channel
            };
            if (!handlers.TryGetValue(type, out NetworkMessageDelegate handler))
            {
                Debug.LogError("Unknown message ID " + type + " connId:" + item.Conn.connectionId);
                return;
            }
            Invoke(handler, msg);
        }

        /// <summary>Raises Connect/Disconnect to its handler, if one is registered.</summary>
        internal static void Raise(short type, NetworkConnection conn, Dictionary<short, NetworkMessageDelegate> handlers)
        {
            if (handlers.TryGetValue(type, out NetworkMessageDelegate handler))
                Invoke(handler, new NetworkMessage { msgType = type, conn = conn, reader = new NetworkReader() });
        }

        private static void Invoke(NetworkMessageDelegate handler, NetworkMessage msg)
        {
            try
            {
                handler(msg);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Stand-in rule: the transport only reaches addresses of this machine.</summary>
        internal static IPAddress ResolveLocal(string host)
        {
            if (string.IsNullOrEmpty(host)) return null;
            if (!IPAddress.TryParse(host, out IPAddress address))
            {
                if (!string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) return null;
                address = IPAddress.Loopback;
            }
            if (address.IsIPv4MappedToIPv6) address = address.MapToIPv4();
            return IPAddress.IsLoopback(address) ? address : null;
        }
    }

    /// <summary>A TCP link: frames out from the main thread, frames in on a reader thread.</summary>
    internal sealed class TcpConnection : NetworkConnection
    {
        private const int MaxFrame = 64 * 1024 * 1024;
        private readonly object m_SendLock = new object();
        private TcpClient m_Client;
        private NetworkStream m_Stream;
        private Inbox m_Inbox;
        private volatile bool m_Closed;

        /// <summary>Announces the open socket (it counts as connected once the main thread takes the
        /// announcement) and starts reading it into the inbox.</summary>
        internal void Start(TcpClient client, Inbox inbox)
        {
            m_Client = client;
            m_Client.NoDelay = true;
            m_Stream = client.GetStream();
            m_Inbox = inbox;
            inbox.Add(LinkEvent.Connect, this);
            var reader = new Thread(ReadLoop) { IsBackground = true, Name = "UNet read " + connectionId };
            reader.Start();
        }

        private void ReadLoop()
        {
            var header = new byte[5];
            try
            {
                while (!m_Closed)
                {
                    if (!ReadExactly(header, 5)) break;
                    int length = BinaryPrimitives.ReadInt32LittleEndian(header);
                    if (length < 0 || length > MaxFrame) break;
                    var data = new byte[length];
                    if (!ReadExactly(data, length)) break;
                    m_Inbox.Add(LinkEvent.Data, this, data, header[4]);
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
            }
            if (!m_Closed) m_Inbox.Add(LinkEvent.Disconnect, this);
            Close();
        }

        private bool ReadExactly(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = m_Stream.Read(buffer, read, count - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        internal override bool TransportSend(byte[] message, int channelId)
        {
            var header = new byte[5];
            BinaryPrimitives.WriteInt32LittleEndian(header, message.Length);
            header[4] = (byte)channelId;
            try
            {
                lock (m_SendLock)
                {
                    m_Stream.Write(header, 0, header.Length);
                    m_Stream.Write(message, 0, message.Length);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
                Debug.LogWarning("NetworkConnection " + connectionId + ": send failed: " + e.Message);
                return false;
            }
        }

        public override void Disconnect()
        {
            m_Closed = true;
            Close();
        }

        private void Close()
        {
            m_Connected = false;
            try
            {
                m_Client?.Close();
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>One end of the in-process link between the host's server and its own client.</summary>
    internal sealed class LocalConnection : NetworkConnection
    {
        internal LocalConnection m_Peer;
        /// <summary>The inbox of the other end's owner.</summary>
        internal Inbox m_PeerInbox;

        internal override bool TransportSend(byte[] message, int channelId)
        {
            m_PeerInbox.Add(LinkEvent.Data, m_Peer, message, channelId);
            return true;
        }

        public override void Disconnect()
        {
            if (!m_Connected) return;
            m_Connected = false;
            m_PeerInbox.Add(LinkEvent.Disconnect, m_Peer);
        }
    }
}
