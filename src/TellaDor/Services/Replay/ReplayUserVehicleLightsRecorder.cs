using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records which of the vehicle's lights are on, over all its kinds of lights in order, when
    /// one of them changes.
    /// </summary>
    public class ReplayUserVehicleLightsRecorder : ReplayFlagsRecorder<Light>
    {
        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_LIGHTS; }
        }

        protected override void Init()
        {
            parts = ReplayUserVehicleLightsPlayer.Lights(GetComponent<VehicleLightsDescriptor>());
        }

        protected override bool IsOn(Light part)
        {
            return part.enabled;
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
