using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Switches the vehicle's lights on and off as recorded.
    /// </summary>
    public class ReplayUserVehicleLightsPlayer : ReplayFlagsPlayer<Light>
    {
        /// <summary>
        /// The lights of every kind, in the order recorder and player both use.
        /// </summary>
        public static List<Light> Lights(VehicleLightsDescriptor descriptor)
        {
            List<Light> result = new List<Light>();
            foreach (Light[] kind in new[] { descriptor.PositionLights, descriptor.BeamLights, descriptor.FullBeamLights,
                descriptor.RearFogLights, descriptor.FrontFogLights, descriptor.LeftBlinkerLights, descriptor.RightBlinkerLights,
                descriptor.RearGearLights, descriptor.BrakeLights, descriptor.RearEmergencyLights, descriptor.RotatingLights })
            {
                if (ObjectUtil.IsNotNull(kind))
                    result.AddRange(kind);
            }
            return result;
        }

        public override void InitPlayer()
        {
            parts = Lights(GetComponent<VehicleLightsDescriptor>());
        }

        protected override void Switch(Light part, bool on)
        {
            part.enabled = on;
        }
    }
}
