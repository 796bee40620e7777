/*
 * Carries one integer action id, written and read as a four-byte Int32.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class PIEventNetMessage : BaseNetMessage
    {
        public int actionId;

        /// <summary>
        /// The default constructor lets the receiver build an instance before Deserialize sets
        /// actionId.
        /// </summary>
        public PIEventNetMessage() : base() { }

        public PIEventNetMessage(int input)
        {
            actionId = input;
        }

        public override void Deserialize(NetworkReader reader)
        {
            actionId = reader.ReadInt32();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(actionId);
        }
    }
}
