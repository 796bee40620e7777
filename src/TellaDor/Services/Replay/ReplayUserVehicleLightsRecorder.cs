using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records which of the vehicle's lights are on, over all its kinds of lights in order, when
    /// one of them changes.
    /// </summary>
    public class ReplayUserVehicleLightsRecorder : ReplayBaseRecorder
    {
        List<Light> lights = new List<Light>();
        ReplayMultipleBoolData status;
        ReplayMultipleBoolData currentStatus;

        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_LIGHTS; }
        }

        protected override void Init()
        {
            lights = ReplayUserVehicleLightsPlayer.Lights(GetComponent<VehicleLightsDescriptor>());
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)lights.Count);
        }

        protected override void DoRecord()
        {
            status = currentStatus;
            status.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            List<bool> on = new List<bool>(lights.Count);
            foreach (Light light in lights)
            {
                on.Add(light.enabled);
            }
            currentStatus = new ReplayMultipleBoolData(on);
            return ObjectUtil.IsNull(status) || !currentStatus.Equals(status);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<VehicleLightsDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // Enough to show the blinkers' half-second steps.
            Rate = 10;
        }
    }
}
