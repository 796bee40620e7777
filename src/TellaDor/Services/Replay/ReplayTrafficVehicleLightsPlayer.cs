/*
 * Replays the traffic vehicle's lights. LoadData reads a short flag count and index-tagged bool
 * frames until an index of -1. Play writes flags 0 to 3 into the chassis renderer's property block
 * and uses flag 4 to show or hide the dip light object.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using System.IO;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleLightsPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        SMKTrafficVehicleGraphicsDescriptor descriptor;
        MaterialPropertyBlock block;
        int length;

        public override void InitPlayer()
        {
            descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
            // Writes go to the chassis renderer's own property block, where the recorder read them,
            // so vehicles sharing the body material keep their own lights.
            block = new MaterialPropertyBlock();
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

            // Reads the renderer's current block first, so other properties in it are kept when it
            // is set back.
            descriptor.ChasisRenderer.GetPropertyBlock(block);
            // The flag order (position dips, brakes, left blinker, right blinker, dip light) must
            // match the recorder's.
            ReplayTrafficVehicleLightsCommon.SetPropertyStatus(block, "_PositionDips", data.Status[0]);
            ReplayTrafficVehicleLightsCommon.SetPropertyStatus(block, "_Brakes", data.Status[1]);
            ReplayTrafficVehicleLightsCommon.SetPropertyStatus(block, "_LBlinker", data.Status[2]);
            ReplayTrafficVehicleLightsCommon.SetPropertyStatus(block, "_RBlinker", data.Status[3]);
            descriptor.ChasisRenderer.SetPropertyBlock(block);
            // Each frame needs at least five flags, indexes 0 to 4.
            descriptor.DipLight.gameObject.SetActive(data.Status[4]);
        }
    }
}
