/*
 * Bridges the injected traffic service to the consciousness. Zenject calls Init after injection to
 * subscribe handlers to the stop, traffic light, node, vehicle and lane events, and OnDestroy
 * unsubscribes the same set. Each handler wraps its event data in a stimulus. Nine of the ten
 * handlers go through RefreshStimulus, which in ConsciousnessController updates a stimulus already
 * held for the same source or else adds the new one. The reserved-node handler uses AddStimulus
 * instead.
 */
using Perception.Stimulus;
using TellaDor.Services;
using Zenject;

namespace Perception.Awareness
{
    public class TrafficAwareness : AwarenessBase
    {
        [Inject]
        private ITrafficService trafficService;

        /// <summary>
        /// Marking a method with Inject makes Zenject call it after trafficService is injected, so
        /// the subscriptions run against a populated field.
        /// </summary>
        [Inject]
        private void Init()
        {
            trafficService.StopWatched += OnStopSeen;
            trafficService.StopCrossed += OnStopCrossed;
            trafficService.StopFinished += OnLeaveStop;

            trafficService.TrafficLightWatched += OnTrafficLightSeen;
            trafficService.TrafficLightCrossed += OnTrafficLightCrossed;
            trafficService.TrafficLightFinished += OnLeaveTrafficLight;

            trafficService.PlacedInPriorityNode += OnStepOnReservedNode;
            trafficService.NewNodeReached += OnNodeReached;

            trafficService.VehicleBehind += OnVehicleBehind;
            trafficService.UpdatedLaneInfo += OnLaneInfoUpdate;
        }

        /// <summary>
        /// Removes every handler that Init subscribed. Without this, the service would keep
        /// invoking handlers on a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            trafficService.StopWatched -= OnStopSeen;
            trafficService.StopCrossed -= OnStopCrossed;
            trafficService.StopFinished -= OnLeaveStop;

            trafficService.TrafficLightWatched -= OnTrafficLightSeen;
            trafficService.TrafficLightCrossed -= OnTrafficLightCrossed;
            trafficService.TrafficLightFinished -= OnLeaveTrafficLight;

            trafficService.PlacedInPriorityNode -= OnStepOnReservedNode;
            trafficService.NewNodeReached -= OnNodeReached;

            trafficService.VehicleBehind -= OnVehicleBehind;
            trafficService.UpdatedLaneInfo -= OnLaneInfoUpdate;
        }

        /// <summary>
        /// The three stop handlers pass only a status, while the traffic-light handlers also pass
        /// the light object. The tsPoints argument is not used here.
        /// </summary>
        private void OnStopSeen(TSPoints tsPoints)
        {
            consciousness.RefreshStimulus(
                new PrioritySignalStimulus(PrioritySignalStimulus.IntersectionStatus.Seen, this));
        }

        private void OnStopCrossed(TSPoints tsPoints)
        {
            consciousness.RefreshStimulus(
                new PrioritySignalStimulus(PrioritySignalStimulus.IntersectionStatus.Doing, this));
        }

        private void OnLeaveStop(TSPoints tsPoints)
        {
            consciousness.RefreshStimulus(new PrioritySignalStimulus(PrioritySignalStimulus.IntersectionStatus.Finished,
                this));
        }

        private void OnTrafficLightSeen(TSTrafficLight tsTrafficLight)
        {
            consciousness.RefreshStimulus(new PrioritySignalStimulus(tsTrafficLight,
                PrioritySignalStimulus.IntersectionStatus.Seen, this));
        }

        private void OnTrafficLightCrossed(TSTrafficLight tsTrafficLight)
        {
            consciousness.RefreshStimulus(new PrioritySignalStimulus(tsTrafficLight,
                PrioritySignalStimulus.IntersectionStatus.Doing, this));
        }

        private void OnLeaveTrafficLight(TSTrafficLight tsTrafficLight)
        {
            consciousness.RefreshStimulus(new PrioritySignalStimulus(tsTrafficLight,
                PrioritySignalStimulus.IntersectionStatus.Finished, this));
        }

        /// <summary>
        /// Uses AddStimulus rather than RefreshStimulus, so each priority-node event appends a new
        /// stimulus instead of updating one already held.
        /// </summary>
        private void OnStepOnReservedNode(TSPoints tsPoints)
        {
            consciousness.AddStimulus(new TrafficReservedNodeStimulus(tsPoints, this));
        }

        private void OnNodeReached(LaneInfo laneInfo)
        {
            consciousness.RefreshStimulus(new RoadStimulus(laneInfo, this));
        }

        private void OnLaneInfoUpdate(LaneInfo laneInfo)
        {
            // The extra true argument to RoadStimulus is the only difference from the
            // OnNodeReached path.
            consciousness.RefreshStimulus(new RoadStimulus(laneInfo, this, true));
        }

        private void OnVehicleBehind(VehicleAroundEventsArg vehicleAroundEventsArg)
        {
            consciousness.RefreshStimulus(new TrafficVehicleStimulus(vehicleAroundEventsArg, this));
        }
    }
}
