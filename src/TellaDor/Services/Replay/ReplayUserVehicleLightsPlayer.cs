using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Switches the vehicle's lights on and off as recorded.
    /// </summary>
    public class ReplayUserVehicleLightsPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        List<Light> lights = new List<Light>();
        int length;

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
            lights = Lights(GetComponent<VehicleLightsDescriptor>());
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        protected override ReplayMultipleBoolData NewData()
        {
            return new ReplayMultipleBoolData(length);
        }

        public override void Play(int index)
        {
            ReplayMultipleBoolData data = RecordData.Get(index);
            for (int i = 0; i < length && i < lights.Count; i++)
            {
                lights[i].enabled = data.Status[i];
            }
        }
    }
}
