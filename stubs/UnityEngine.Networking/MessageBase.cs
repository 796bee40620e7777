// Stand-in for UNet's UnityEngine.Networking.MessageBase (a typed message that writes and reads its own
// fields), NetworkMessage (a received message as its handler sees it) and NetworkMessageDelegate.
namespace UnityEngine.Networking
{
    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader)
        {
        }

        public virtual void Serialize(NetworkWriter writer)
        {
        }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class NetworkMessage
    {
        public short msgType;
        /// <summary>The connection it came on (on the server: the sending client's).</summary>
        public NetworkConnection conn;
        /// <summary>Positioned at the payload, after the message header.</summary>
        public NetworkReader reader;
        public int channelId;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }
    }
}
