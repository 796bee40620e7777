/*
 * Toggles a deformable surface and passes its snow thickness mode, sent as a boolean followed by
 * the mode's int code.
 */
using UnityEngine.Networking;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services.Network.Messages
{
    public class DeformableSurfaceMessage : BaseNetMessage
    {
        public bool value;
        public ThicknessSnowMode thicknessSnowMode;

        public DeformableSurfaceMessage() { }

        public DeformableSurfaceMessage(bool enable, ThicknessSnowMode thickness)
        {
            this.value = enable;
            this.thicknessSnowMode = thickness;
        }

        /// <summary>
        /// Fields must be read in the order they were written: the boolean first, then the
        /// four-byte thickness code, which is cast back to ThicknessSnowMode.
        /// </summary>
        public override void Deserialize(NetworkReader reader)
        {
            this.value = reader.ReadBoolean();
            this.thicknessSnowMode = (ThicknessSnowMode)reader.ReadInt32();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(this.value);
            writer.Write((int)this.thicknessSnowMode);
        }
    }
}
