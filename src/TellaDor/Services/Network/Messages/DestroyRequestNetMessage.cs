/*
 * Carries a single NetworkIdentity reference across the network.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class DestroyRequestNetMessage : BaseNetMessage
    {
        public NetworkIdentity identity;

        public DestroyRequestNetMessage() { }

        public DestroyRequestNetMessage(NetworkIdentity identity)
        {
            this.identity = identity;
        }

        public override void Deserialize(NetworkReader reader)
        {
            // UNet sends the identity as its network instance id, and the reader looks that id up
            // locally, so only objects already spawned on the receiving side can be found.
            identity = reader.ReadNetworkIdentity();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(identity);
        }
    }
}
