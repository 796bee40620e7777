/*
 * Init hands the sensor three live enumerables of stimuli. Each enabled Update scans them again
 * and writes the results into public fields, which keep their last values while the sensor is
 * disabled. From the signals it takes the first stop and the first traffic light, it splits the
 * reserved nodes by whether they belong to a pedestrian, and it takes presence and distance from
 * the first emergency vehicle found.
 */
using Perception.Stimulus;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perception.Sensor
{
    /// <summary>
    /// Reads the traffic stimuli for the priority rules: the stop and the traffic light of the
    /// intersection and their status, a reserved node stepped on (by a vehicle's or a pedestrian's
    /// reservation) and an emergency vehicle behind, as of its last update.
    /// </summary>
    [Serializable]
    public class PrioritySensor : SensorBase
    {
        /// <summary>
        /// Init must set these before the first enabled Update, because querying a null enumerable
        /// throws.
        /// </summary>
        private IEnumerable<PrioritySignalStimulus> signals;
        private IEnumerable<TrafficReservedNodeStimulus> nodes;
        private IEnumerable<TrafficVehicleStimulus> vehicles;

        [UnityEngine.HideInInspector]
        public bool detectedStop;
        [UnityEngine.HideInInspector]
        public PrioritySignalStimulus.IntersectionStatus detectedStopStatus = PrioritySignalStimulus.IntersectionStatus.None;
        [UnityEngine.HideInInspector]
        public bool detectedTrafficLight;
        [UnityEngine.HideInInspector]
        public TSTrafficLight.LightType detectedTrafficLightColor;
        [UnityEngine.HideInInspector]
        public PrioritySignalStimulus.IntersectionStatus detectedTrafficLightStatus = PrioritySignalStimulus.IntersectionStatus.None;
        [UnityEngine.HideInInspector]
        public bool detectedVehicleReservedNode;
        [UnityEngine.HideInInspector]
        public bool detectedPedestrianReservedNode;
        [UnityEngine.HideInInspector]
        public bool isEmergencyVehicleBehind;
        [UnityEngine.HideInInspector]
        public float emergencyVehicleDistance;

        /// <summary>
        /// Keeps the enumerables themselves, so each update reads the current stimuli.
        /// </summary>
        public void Init(IEnumerable<PrioritySignalStimulus> signals, IEnumerable<TrafficReservedNodeStimulus> nodes, IEnumerable<TrafficVehicleStimulus> vehicles)
        {
            this.signals = signals;
            this.nodes = nodes;
            this.vehicles = vehicles;
        }

        public override void Update()
        {
            // Returning early leaves every field as it was after the last enabled update.
            if (!enabled)
            {
                return;
            }

            // The signals are enumerated twice and the nodes twice per update, so a lazy source
            // runs its query each time. Only the first stop signal counts; any later one is
            // ignored.
            PrioritySignalStimulus stop = signals.FirstOrDefault(signal => signal.signalType == PrioritySignalStimulus.SignalType.Stop);
            detectedStop = ObjectUtil.IsNotNull(stop) && stop.ShouldStop;
            // A stop that is present but doesn't require stopping still reports its status, so the
            // status can be set while detectedStop is false. With no stop at all, the flag is
            // false and the status is None.
            detectedStopStatus = ObjectUtil.IsNotNull(stop) ? stop.Status : PrioritySignalStimulus.IntersectionStatus.None;

            PrioritySignalStimulus trafficLight = signals.FirstOrDefault(signal => signal.signalType == PrioritySignalStimulus.SignalType.TrafficLight);
            detectedTrafficLight = ObjectUtil.IsNotNull(trafficLight) && trafficLight.ShouldDoTrafficLight;
            detectedTrafficLightStatus = ObjectUtil.IsNotNull(trafficLight) ? trafficLight.Status : PrioritySignalStimulus.IntersectionStatus.None;
            // The colour is updated only while a light must be obeyed. Otherwise it keeps the last
            // colour seen, so it is meaningful only when detectedTrafficLight is true.
            if (detectedTrafficLight)
            {
                detectedTrafficLightColor = trafficLight.TrafficLightColor;
            }

            // The two flags are independent and can both be true at once. With no reserved nodes,
            // both are false.
            detectedVehicleReservedNode = nodes.Any(node => !node.PedestrianNode);
            detectedPedestrianReservedNode = nodes.Any(node => node.PedestrianNode);

            // Only the first match counts. With several emergency vehicles, the distance is that
            // of the first one in the enumerable's order, not necessarily the nearest.
            TrafficVehicleStimulus emergency = vehicles.FirstOrDefault(vehicle => vehicle.IsEmergencyVehicle());
            isEmergencyVehicleBehind = ObjectUtil.IsNotNull(emergency);
            // The distance is 0 when there is none, so check isEmergencyVehicleBehind before using
            // it.
            emergencyVehicleDistance = isEmergencyVehicleBehind ? emergency.Distance : 0f;
        }

        public override void FinalizeInScene()
        {
        }
    }
}
