using System;
using System.Collections.Generic;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Which player reads the data of each recorder.
    /// </summary>
    public static class ReplayCompatibility
    {
        private static readonly Dictionary<RecorderID, Type> players = new Dictionary<RecorderID, Type>
        {
            { RecorderID.TRANSFORM, typeof(ReplayTransformPlayer) },
            { RecorderID.TRAFFICVEHICLE_BASEINFO, typeof(ReplayTrafficVehicleBaseInfoPlayer) },
            { RecorderID.TRAFFICVEHICLE_LIGHTS, typeof(ReplayTrafficVehicleLightsPlayer) },
            { RecorderID.TRAFFICVEHICLE_PARTICLES, typeof(ReplayTrafficVehicleParticlesPlayer) },
            { RecorderID.TRAFFIC_LIGHTS, typeof(ReplayTrafficLightPlayer) },
            { RecorderID.TRAFFIC_CRASH, typeof(ReplayTrafficCrashPlayer) },
            { RecorderID.CYCLIST_ANIMATION, typeof(ReplayCyclistAnimationPlayer) },
            { RecorderID.PARTICLE_SYSTEM, typeof(ReplayParticleSystemPlayer) },
        };

        /// <summary>
        /// Null for a recorder no player reads.
        /// </summary>
        public static Type GetPlayerForRecorder(RecorderID recorder)
        {
            Type player;
            return players.TryGetValue(recorder, out player) ? player : null;
        }
    }
}
