/*
 * Sends a single TModifiers value as a 16-bit code.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class ChangeEnvironmentPresetNetMessage : BaseNetMessage
    {
        public TModifiers modifierType;

        public ChangeEnvironmentPresetNetMessage() { }

        public ChangeEnvironmentPresetNetMessage(TModifiers type)
        {
            this.modifierType = type;
        }

        public override void Deserialize(NetworkReader reader)
        {
            // Read as a 16-bit integer to match the short cast in Serialize, so both ends need the
            // same TModifiers numbering.
            modifierType = (TModifiers)reader.ReadInt16();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((short)modifierType);
        }
    }
}
