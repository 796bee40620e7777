/*
 * Carries one float distance, written and read as a single-precision value by Serialize and
 * Deserialize.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class CrossingSpawnDistanceNetMessage : BaseNetMessage
    {
        public float distance;

        /// <summary>
        /// The parameterless constructor lets the receiving side create an empty instance before
        /// Deserialize fills in distance.
        /// </summary>
        public CrossingSpawnDistanceNetMessage() { }

        public CrossingSpawnDistanceNetMessage(float distance)
        {
            this.distance = distance;
        }

        public override void Deserialize(NetworkReader reader)
        {
            this.distance = reader.ReadSingle();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(this.distance);
        }
    }
}
