/*
 * Carries one NetworkInstanceId, the network id of a spawned object; Deserialize reads back
 * exactly what Serialize wrote.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class NetIdentityNetMessage : BaseNetMessage
    {
        public NetworkInstanceId instanceId;

        public NetIdentityNetMessage() : base() { }

        public NetIdentityNetMessage(NetworkInstanceId instanceId)
        {
            this.instanceId = instanceId;
        }

        public override void Deserialize(NetworkReader reader)
        {
            // Only the id is read here; turning it into an object is left to the receiver.
            instanceId = reader.ReadNetworkId();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(instanceId);
        }
    }
}
