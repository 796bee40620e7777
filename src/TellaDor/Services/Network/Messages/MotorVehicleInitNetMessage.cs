using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// Tells the other stations which networked object is this station's motor vehicle and which
    /// catalogue set-up (menu key) it is.
    /// </summary>
    public class MotorVehicleInitNetMessage : BaseNetMessage
    {
        public NetworkInstanceId InstanceId;
        public string MenuKey;

        public MotorVehicleInitNetMessage() : base() { }

        public MotorVehicleInitNetMessage(NetworkInstanceId instanceId, string menuKey)
        {
            InstanceId = instanceId;
            MenuKey = menuKey;
        }

        /// <summary>
        /// Reads the fields in the order Serialize writes them: instance id, then menu key.
        /// </summary>
        public override void Deserialize(NetworkReader reader)
        {
            InstanceId = reader.ReadNetworkId();
            MenuKey = reader.ReadString();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(InstanceId);
            writer.Write(MenuKey);
        }
    }
}
