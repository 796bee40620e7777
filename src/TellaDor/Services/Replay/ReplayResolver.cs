

/*
 * Attaches replay components through the Zenject container. RecordResolve adds twenty-five
 * recorder types to one GameObject, one AddRecorder call per type. PlayerResolve asks
 * ReplayCompatibility for the player type matching a RecorderID and instantiates that component on
 * the GameObject.
 */
using UnityEngine;

using Zenject;

namespace TellaDor.Services.Replay {
    public class ReplayResolver {
        /// <summary>
        /// Adds all the ReplayRecorders to the passed <paramref name="go"></paramref> and sets the to container.
        /// </summary>
        /// <param name="go">The go.</param>
        /// <param name="container">The container.</param>
        public static void RecordResolve(GameObject go, DiContainer container) {
            // Recorders are added in this fixed order; the generic argument picks the recorder
            // type, and the same container is passed on for each one.
            ReplayBaseRecorder.AddRecorder<ReplayTransformRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayCameraPivotRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleWheelRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleWipersRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleGlassRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleBellowRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleDoorRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleLightsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleOptionalGoRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayVehicleSkinRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPedestrianAnimationRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayCyclistAnimationRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayCrossingEntityRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficVehicleBaseInfoRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficVehicleLightsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficVehicleWheelsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficVehicleParticlesRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficCrashRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficBusStopsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficLightRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayEnvironmentRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayParticleSystemRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayRearviewsRecorder>(go, container);
            // Vehicle-specific recorders such as the motorbike and snowplow ones are added to
            // every object passed in, since nothing here checks what go contains.
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleMotorBikeRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplaySnowplowBladesRecorder>(go, container);
        }

        /// <summary>
        /// Adds a ReplayPlayer to the specified game object giving a specific RecorderID
        /// </summary>
        /// <param name="go">The go.</param>
        /// <param name="player">The player.</param>
        /// <param name="container">The container.</param>
        /// <returns>The component</returns>
        public static IReplayPlayer PlayerResolve(GameObject go, RecorderID player, DiContainer container) {
            // InstantiateComponent adds the component to go and injects its dependencies from the
            // container; the as cast gives null rather than throwing when the created component
            // does not implement IReplayPlayer.
            return container.InstantiateComponent(ReplayCompatibility.GetPlayerForRecorder(player), go) as IReplayPlayer;
        }
    }
}
