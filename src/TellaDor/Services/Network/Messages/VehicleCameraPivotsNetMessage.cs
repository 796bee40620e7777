using System.Collections.Generic;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// The camera pivots of a station's networked vehicle (VEHICLE_CAMERA_PIVOTS): each pivot's id,
    /// types and pose in the vehicle's root, so the other station puts them on its copy of that
    /// root. A message with no pivots asks the other station for its own.
    /// </summary>
    public class VehicleCameraPivotsNetMessage : BaseNetMessage
    {
        public class PivotEntry
        {
            public string Id;
            public List<PIVOT_TYPE> Types = new List<PIVOT_TYPE>();
            public Vector3 Position;
            public Quaternion Rotation;
        }

        public NetworkInstanceId Vehicle;
        public List<PivotEntry> Pivots = new List<PivotEntry>();

        public VehicleCameraPivotsNetMessage() : base() { }

        public VehicleCameraPivotsNetMessage(NetworkInstanceId vehicle)
        {
            Vehicle = vehicle;
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(Vehicle);
            writer.Write(Pivots.Count);
            foreach (PivotEntry pivot in Pivots)
            {
                writer.Write(pivot.Id);
                writer.Write(pivot.Types.Count);
                foreach (PIVOT_TYPE type in pivot.Types)
                {
                    writer.Write((int)type);
                }
                writer.Write(pivot.Position);
                writer.Write(pivot.Rotation);
            }
        }

        public override void Deserialize(NetworkReader reader)
        {
            Vehicle = reader.ReadNetworkId();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var pivot = new PivotEntry { Id = reader.ReadString() };
                int types = reader.ReadInt32();
                for (int t = 0; t < types; t++)
                {
                    pivot.Types.Add((PIVOT_TYPE)reader.ReadInt32());
                }
                pivot.Position = reader.ReadVector3();
                pivot.Rotation = reader.ReadQuaternion();
                Pivots.Add(pivot);
            }
        }
    }
}
