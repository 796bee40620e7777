/*
 * Replays the traffic vehicle's body colour: each frame holds one colour, which Play passes to the
 * vehicle graphics descriptor's SetColor.
 */
using TellaDor.Services.Replay.DataTypes;
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleBaseInfoPlayer : ReplayBasePlayer<ReplayColorData>
    {
        SMKTrafficVehicleGraphicsDescriptor descriptor;

        public override void InitPlayer()
        {
            // Fetched once here and used by every Play call.
            descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
        }

        public override void Play(int index)
        {
            ReplayColorData data = RecordData.Get(index);
            descriptor.SetColor(data.Value);
        }

        public override void LoadDefaultData(BinaryReader reader) { }
    }
}
