/*
 * Maps each recorder id to the player type that reads that recorder's data in a replay. The lookup
 * takes the id a recording was written under and returns the player that replays it, or null when
 * no player is registered.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Which player reads the data of each recorder.
    /// </summary>
    public static class ReplayCompatibility
    {
        /// <summary>
        /// One entry per recorder. A recorder whose id is missing here, the HEADER mark among them,
        /// gets no player, so its data is not played back. The handlebar recorder's data is read by
        /// the motorbike player.
        /// </summary>
        private static readonly Dictionary<RecorderID, Type> players = new Dictionary<RecorderID, Type>
        {
            { RecorderID.TRANSFORM, typeof(ReplayTransformPlayer) },
            { RecorderID.CAMERAPIVOT, typeof(ReplayCameraPivotPlayer) },
            { RecorderID.USERVEHICLE_WHEELS, typeof(ReplayUserVehicleWheelPlayer) },
            { RecorderID.USERVEHICLE_WIPERS, typeof(ReplayUserVehicleWipersPlayer) },
            { RecorderID.USERVEHICLE_LIGHTS, typeof(ReplayUserVehicleLightsPlayer) },
            { RecorderID.USERVEHICLE_OPTIONALGO, typeof(ReplayUserVehicleOptionalGoPlayer) },
            { RecorderID.USERVEHICLE_GLASS, typeof(ReplayUserVehicleGlassPlayer) },
            { RecorderID.USERVEHICLE_BELLOW, typeof(ReplayUserVehicleBellowPlayer) },
            { RecorderID.USERVEHICLE_DOOR, typeof(ReplayUserVehicleDoorPlayer) },
            { RecorderID.USERVEHICLE_HANDLEBAR, typeof(ReplayUserVehicleMotorBikePlayer) },
            { RecorderID.USERVEHICLE_REARVIEWS, typeof(ReplayRearviewsPlayer) },
            { RecorderID.SNOWPLOW_BLADES, typeof(ReplaySnowplowBladesPlayer) },
            { RecorderID.VEHICLE_SKIN, typeof(ReplayVehicleSkinPlayer) },
            { RecorderID.TRAFFICVEHICLE_WHEELS, typeof(ReplayTrafficVehicleWheelsPlayer) },
            { RecorderID.TRAFFICVEHICLE_BASEINFO, typeof(ReplayTrafficVehicleBaseInfoPlayer) },
            { RecorderID.TRAFFICVEHICLE_LIGHTS, typeof(ReplayTrafficVehicleLightsPlayer) },
            { RecorderID.TRAFFICVEHICLE_PARTICLES, typeof(ReplayTrafficVehicleParticlesPlayer) },
            { RecorderID.TRAFFIC_LIGHTS, typeof(ReplayTrafficLightPlayer) },
            { RecorderID.TRAFFIC_CRASH, typeof(ReplayTrafficCrashPlayer) },
            { RecorderID.TRAFFIC_BUSSTOPS, typeof(ReplayTrafficBusStopsPlayer) },
            { RecorderID.CYCLIST_ANIMATION, typeof(ReplayCyclistAnimationPlayer) },
            { RecorderID.PEDESTRIAN_ANIMATION, typeof(ReplayPedestrianAnimationPlayer) },
            { RecorderID.CROSSING_ENTITY_ANIMATOR, typeof(ReplayCrossingEntityPlayer) },
            { RecorderID.ENVIRONMENT, typeof(ReplayEnvironmentPlayer) },
            { RecorderID.PARTICLE_SYSTEM, typeof(ReplayParticleSystemPlayer) },
        };

        /// <summary>
        /// Null for a recorder no player reads.
        /// </summary>
        public static Type GetPlayerForRecorder(RecorderID recorder)
        {
            Type player;
            // TryGetValue sets player to null on a miss, and the conditional returns null
            // explicitly.
            return players.TryGetValue(recorder, out player) ? player : null;
        }
    }
}
