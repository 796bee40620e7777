/*
 * Network message answering a spawn request with the same request id and a NetworkInstanceId.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class SpawnResponseNetMessage : BaseNetMessage
    {
        public int requestId;
        public NetworkInstanceId instanceId;

		public SpawnResponseNetMessage() : base()
        {

        }

		/// <summary>
		/// callbackId is stored as requestId.
		/// </summary>
		public SpawnResponseNetMessage(int callbackId, NetworkInstanceId instanceId) : base()
		{
			requestId = callbackId;
			this.instanceId = instanceId;
		}

        /// <summary>
        /// Reads requestId and then the instance id, the order in which Serialize writes them.
        /// </summary>
        public override void Deserialize(NetworkReader reader)
        {
            requestId = reader.ReadInt32();
            instanceId = reader.ReadNetworkId();
        }
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(requestId);
            writer.Write(instanceId);
        }
    }
}
