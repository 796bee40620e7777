/*
 * Records the traffic vehicle's body colour whenever it changes. HasToRecord reads the current
 * colour into nextColor and compares it with the last written colour, and DoRecord writes
 * nextColor and keeps it as the new reference.
 */
using System.Linq;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficVehicleBaseInfoRecorder : ReplayBaseRecorder
    {
        SMKTrafficVehicleGraphicsDescriptor descriptor;
        ReplayColorData color;
        ReplayColorData nextColor;

        public override RecorderID ID
        {
            get { return RecorderID.TRAFFICVEHICLE_BASEINFO; }
        }

        protected override void WriteDefaultData() { }

        protected override void Init()
        {
            descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
            color = GetCurrentStatus();
            // Both start equal, so nothing is recorded until the colour changes.
            nextColor = GetCurrentStatus();
        }

        protected override void DoRecord()
        {
            // Writes the value captured by the latest HasToRecord call, so that call must come
            // first.
            color = nextColor;
            color.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            nextColor = GetCurrentStatus();
            return !nextColor.Equals(color);
        }

        ReplayColorData GetCurrentStatus()
        {
            return new ReplayColorData(descriptor.CurrentColor);
        }

        public override bool ShouldAddRecorder()
        {
            SMKTrafficVehicleGraphicsDescriptor descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
            // Recorded only for vehicles with a graphics descriptor that lists alternative
            // colours.
            return ObjectUtil.IsNotNull(descriptor) && descriptor.AlternativeColors.Any();
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 30;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
