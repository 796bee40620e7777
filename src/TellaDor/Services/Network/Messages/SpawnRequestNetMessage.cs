/*
 * Network message for a spawn request, holding a request id, an asset name and an asset id.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class SpawnRequestNetMessage : BaseNetMessage
    {
        public int requestId;
        public string assetName;
        public NetworkHash128 assetId;

		public SpawnRequestNetMessage() : base()
        {

        }

        /// <summary>
        /// The request id travels back unchanged in SpawnResponseNetMessage.requestId.
        /// </summary>
        public SpawnRequestNetMessage(int requestId, string assetName, NetworkHash128 assetId) : base()
        {
            this.requestId = requestId;
            this.assetName = assetName;
            this.assetId = assetId;
        }

        /// <summary>
        /// The wire order is requestId, assetId, assetName, not the declaration order, so Serialize
        /// and Deserialize must change together.
        /// </summary>
        public override void Deserialize(NetworkReader reader)
        {
            requestId = reader.ReadInt32();
            assetId = reader.ReadNetworkHash128();
            assetName = reader.ReadString();
        }
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(requestId);
            writer.Write(assetId);
            writer.Write(assetName);
        }
    }
}
