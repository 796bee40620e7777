// Stand-in for UNet's UnityEngine.Networking.NetworkConnection: one end of the link between a client and
// the server. Send serialises a typed message (short id + payload) and hands it to the transport: TCP on
// this machine, or in-process for the host's own client (see Transport.cs). Handlers registered on a
// connection go to the table of the client or server that owns it.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public int hostId = -1;
        public int connectionId = -1;
        public bool isReady;
        public string address;
        /// <summary>The handler table of the owning client or server (shared).</summary>
        internal Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal bool m_Connected;

        /// <summary>As UNet: a connection of a transport host; the host's own in-process client
        /// connections keep hostId -1 and never report connected (the link itself works).</summary>
        public bool isConnected => m_Connected && hostId != -1;

        public virtual bool Send(short msgType, MessageBase msg) => SendByChannel(msgType, msg, 0);

        public virtual bool SendByChannel(short msgType, MessageBase msg, int channelId)
        {
            var writer = new NetworkWriter();
            writer.StartMessage(msgType);
            msg.Serialize(writer);
            writer.FinishMessage();
            return SendWriter(writer, channelId);
        }

        /// <summary>Sends a whole message already in the writer (header included, as StartMessage writes it).</summary>
        public virtual bool SendWriter(NetworkWriter writer, int channelId)
        {
            byte[] bytes = writer.ToArray();
            return SendBytes(bytes, bytes.Length, channelId);
        }

        public virtual bool SendBytes(byte[] bytes, int numBytes, int channelId)
        {
            if (!m_Connected)
            {
                Debug.LogWarning("NetworkConnection " + connectionId + ": send on a connection that is not connected");
                return false;
            }
            var data = new byte[numBytes];
            System.Array.Copy(bytes, data, numBytes);
            return TransportSend(data, channelId);
        }

        /// <summary>Hands one whole message to the transport.</summary>
        internal virtual bool TransportSend(byte[] message, int channelId) => false;

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) => m_Handlers[msgType] = handler;

        public void UnregisterHandler(short msgType) => m_Handlers.Remove(msgType);

        /// <summary>Closes the link; the other end sees MsgType.Disconnect.</summary>
        public virtual void Disconnect()
        {
            m_Connected = false;
        }

        public override string ToString() =>
            string.Format("hostId: {0} connectionId: {1} isReady: {2} address: {3}", hostId, connectionId, isReady, address);
    }
}
