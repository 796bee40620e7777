/*
 * Carries one NetError code, sent as a 16-bit integer.
 */
namespace TellaDor.Services.Network.Messages
{
    using UnityEngine.Networking;
    public class ErrorNetMessage : BaseNetMessage
    {
        public NetError errorId;

        public ErrorNetMessage() : base() { }

        public ErrorNetMessage(NetError id)
        {
            errorId = id;
        }

        public override void Deserialize(NetworkReader reader)
        {
            // Read back as a short to match the cast in Serialize; a code outside the NetError
            // members still casts without error.
            errorId = (NetError)reader.ReadInt16();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((short)errorId);
        }
    }
}
