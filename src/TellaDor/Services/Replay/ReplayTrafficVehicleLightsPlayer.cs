using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using System.IO;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Replays five traffic vehicle light flags: four material properties and the dip light object.
    /// </summary>
    public class ReplayTrafficVehicleLightsPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        SMKTrafficVehicleGraphicsDescriptor descriptor;
        Material material;
        int length;

        public override void InitPlayer()
        {
            descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
            // Writes go to the shared body material found by name, not to a per-renderer property
            // block.
            material = ReplayTrafficVehicleLightsCommon.LoadMaterial(descriptor);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                ReplayMultipleBoolData data = new ReplayMultipleBoolData(length);
                data.Read(reader);
                RecordData.Add(index, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleBoolData data = RecordData.Get(index);

            ReplayTrafficVehicleLightsCommon.SetPropertyStatus(material, "_PositionDips", data.Status[0]);
            ReplayTrafficVehicleLightsCommon.SetPropertyStatus(material, "_Brakes", data.Status[1]);
            ReplayTrafficVehicleLightsCommon.SetPropertyStatus(material, "_LBlinker", data.Status[2]);
            ReplayTrafficVehicleLightsCommon.SetPropertyStatus(material, "_RBlinker", data.Status[3]);
            descriptor.DipLight.gameObject.SetActive(data.Status[4]);
        }
    }
}
