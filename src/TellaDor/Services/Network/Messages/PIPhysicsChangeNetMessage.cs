/*
 * Carries two flags, nextStatus and validated, sent as two booleans in that order.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class PIPhysicsChangeNetMessage : BaseNetMessage
    {
        public bool nextStatus, validated;

        public PIPhysicsChangeNetMessage() : base() { }

        public PIPhysicsChangeNetMessage(bool nextStatus, bool validated) : base()
        {
            this.nextStatus = nextStatus;
            this.validated = validated;
        }

        public override void Deserialize(NetworkReader reader)
        {
            // The base call reads nothing, because BaseNetMessage's Deserialize is empty, so the
            // two booleans make up the whole payload and must be read in the order they were
            // written.
            base.Deserialize(reader);
            nextStatus = reader.ReadBoolean();
            validated = reader.ReadBoolean();
        }

        public override void Serialize(NetworkWriter writer)
        {
            base.Serialize(writer);
            writer.Write(nextStatus);
            writer.Write(validated);
        }
    }
}
