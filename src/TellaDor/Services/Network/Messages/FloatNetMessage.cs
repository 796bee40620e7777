/*
 * Carries a single float value as four bytes.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class FloatNetMessage : BaseNetMessage
    {
        public float value;

        public FloatNetMessage() : base() { }

        /// <summary>
        /// The parameter named distance only sets value; the message itself holds any float.
        /// </summary>
        public FloatNetMessage(float distance)
        {
            value = distance;
        }

        public override void Deserialize(NetworkReader reader)
        {
            value = reader.ReadSingle();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(value);
        }
    }
}
