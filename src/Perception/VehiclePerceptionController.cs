/*
 * Owns a vehicle's sensors and exposes their readings through one facade. Zenject injection builds
 * it: when every sensor is disabled, it destroys its children and the ConsciousnessController and
 * disables itself. Otherwise it initialises the consciousness, hands each sensor its stimulus
 * collections, lists the sensors and joins the finalize flow. Each frame, Update ticks the sensors
 * in list order, and the properties and events below read or forward to sensor fields directly.
 * FinalizeInScene passes the scene's teardown on to every sensor.
 */
using System;
using System.Collections.Generic;
using Perception.Sensor;
using Perception.Stimulus;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace Perception
{
	public class VehiclePerceptionController : MonoBehaviour, IVehiclePerceptionController, IFinalizeInScene
	{
		/// <summary>
		/// Fetched from the same GameObject; it supplies the stimulus collections that the sensors
		/// share.
		/// </summary>
		private ConsciousnessController consciousness;

        [SerializeField]
        private BlindSpotSensor blindSpotSensor;
        [SerializeField]
        private PrioritySensor prioritySensor;
        [SerializeField]
        private ParkingSensor parkingSensor;
        [SerializeField]
        private RoadSensor roadSensor;
        [SerializeField]
        private ProximitySensor proximitySensor;
        [SerializeField]
        private ExpansionJointSensor expansionJointSensor;
        [SerializeField]
        private PowerLineSensor powerLineSensor;
		[SerializeField]
		private StopTriggerSensor stopTriggerSensor;

		private List<SensorBase> sensorsList;

		[Inject]
		private void Inject(IVehicleService vehicleService, ITrafficService trafficService, IOrchestrator orchestrator)
		{
			consciousness = GetComponent<ConsciousnessController>();

			// A switched-off controller returns before sensorsList exists and without joining the
			// finalize flow; since it also disables itself, Unity stops calling its Update, which
			// iterates that list.
			if (SwitchOffIfNecessary())
				return;

			sensorsList = new List<SensorBase>();

			// Init comes before InitSensors, which reads the consciousness's stimulus collections.
			consciousness.Init();
			InitSensors(vehicleService, trafficService);
            LoadSensorsInList();

			SubscribeToFlow(orchestrator);
		}

		private void LoadSensorsInList()
        {
            // Update order follows this list, not the order in InitSensors: proximity is ticked
            // after expansion joint.
            sensorsList.Add(blindSpotSensor);
            sensorsList.Add(prioritySensor);
            sensorsList.Add(parkingSensor);
            sensorsList.Add(roadSensor);
			sensorsList.Add(expansionJointSensor);
			sensorsList.Add(proximitySensor);
			sensorsList.Add(powerLineSensor);
			sensorsList.Add(stopTriggerSensor);
        }

		public void SubscribeToFlow(IOrchestrator orchestrator)
		{
			orchestrator.SubscribeFinalizeInScene(this);
		}

		private bool SwitchOffIfNecessary()
		{
			if (IsPerceptionEnabled)
				return false;

			// IsPerceptionEnabled is false here, so this disables the component.
			enabled = IsPerceptionEnabled;

			// Removes the child objects, and then the consciousness at once, so a switched-off
			// vehicle keeps no perception parts.
			TransformUtils.DestroyAllChildrens(transform);

			DestroyImmediate(consciousness);

			return true;
		}

		private void InitSensors(IVehicleService vehicleService, ITrafficService trafficService)
        {
			parkingSensor.Init(vehicleService);
            // The road sensor gets the road stimuli, and the priority sensor gets the signal, node
            // and vehicle stimuli.
            roadSensor.Init(vehicleService, trafficService, consciousness.GetTrafficRoadStimuli());
            prioritySensor.Init(consciousness.GetTrafficSignalStimuli(), consciousness.GetTrafficNodeStimuli(), consciousness.GetTrafficVehicleStimuli());
			// Blind spot, proximity, expansion joint, power line and stop trigger sensors all get
			// the sight collection from GetSightStimuli.
			blindSpotSensor.Init(consciousness.GetSightStimuli());
			proximitySensor.Init(consciousness.GetSightStimuli());
			expansionJointSensor.Init(consciousness.GetSightStimuli());
			powerLineSensor.Init(consciousness.GetSightStimuli());
			stopTriggerSensor.Init(consciousness.GetSightStimuli());
        }

		public void Update()
		{
			// Each sensor checks its own enabled flag; StopTriggerSensor, for one, returns at once
			// when disabled.
			foreach (var sensor in sensorsList) sensor.Update();
		}

        #region PerceptionController

        public bool IsPerceptionEnabled
		{
			// True when any of the eight sensors is enabled; injection reads it, so the sensors'
			// enabled flags at that moment decide whether perception runs at all.
			get { return IsBlindSpotSensorEnabled || IsParkingSensorEnabled || IsPrioritySensorEnabled || IsRoadSensorEnabled || IsProximitySensorEnabled || IsExpansionJointSensorEnabled || IsPowerLineSensorEnabled || IsStopTriggerSensorEnabled; }
        }

        public bool IsExpansionJointSensorEnabled
        {
            get { return expansionJointSensor.enabled; }
            set { expansionJointSensor.enabled = value; }
        }

        public bool IsPowerLineSensorEnabled
        {
            get { return powerLineSensor.enabled; }
            set { powerLineSensor.enabled = value; }
        }

		public bool IsStopTriggerSensorEnabled
		{
			get { return stopTriggerSensor.enabled; }
			set { stopTriggerSensor.enabled = value; }
		}

        public bool IsProximitySensorEnabled
        {
            get { return proximitySensor.enabled; }
            set { proximitySensor.enabled = value; }
        }

        #region BlindSpotSensor

        public bool IsBlindSpotSensorEnabled
		{
			get { return blindSpotSensor.enabled; }
			set { blindSpotSensor.enabled = value; }
		}

		public bool IsEntityInBlindSpot
		{
			get { return blindSpotSensor.detectedEntity; }
		}

		public bool IsEntityInBlindSpotOnTheLeft
		{
			get { return blindSpotSensor.detectedOnTheLeft; }
		}

		public bool IsEntityInBlindSpotOnTheRight
		{
			get { return blindSpotSensor.detectedOnTheRight; }
		}

        #endregion

		#region prioritySensor
        /// <summary>
        /// Read-only here, unlike most sensor switches; the same holds for IsRoadSensorEnabled.
        /// </summary>
        public bool IsPrioritySensorEnabled
		{
			get { return prioritySensor.enabled; }
		}

        public bool HasStop
        {
            // This and the following priority properties read sensor fields as they stand after
            // that sensor's last Update.
            get { return prioritySensor.detectedStop; }
        }

        public PrioritySignalStimulus.IntersectionStatus CurrentStopStatus
        {
            get { return prioritySensor.detectedStopStatus; }
        }

        public bool HasTrafficLight
        {
            get { return prioritySensor.detectedTrafficLight; }
        }

        public TSTrafficLight.LightType TrafficLightColor
        {
            get { return prioritySensor.detectedTrafficLightColor; }
        }

        public PrioritySignalStimulus.IntersectionStatus CurrentTrafficLightStatus
        {
            get { return prioritySensor.detectedTrafficLightStatus; }
        }

        public bool HasSteppedOnReservedNode
        {
            get { return prioritySensor.detectedVehicleReservedNode; }
        }

        public bool HasSteppedOnPedestrianCrossing
        {
            get { return prioritySensor.detectedPedestrianReservedNode; }
        }

        public bool HasEmergencyVehicleBehind
        {
            get { return prioritySensor.isEmergencyVehicleBehind; }
        }

        public float EmergencyVehicleDistance
        {
            get { return prioritySensor.emergencyVehicleDistance; }
        }
		#endregion

		#region RoadSensor
        public bool IsRoadSensorEnabled
		{
			get { return roadSensor.enabled; }
		}

        public bool IsInCorrectLane
        {
            get { return roadSensor.correctLane; }
        }
        #endregion

        #region ParkingSensor

        public bool IsParkingSensorEnabled
        {
            get { return parkingSensor.enabled; }
            set { parkingSensor.enabled = value; }
        }

        /// <summary>
        /// Handlers are attached to the parking sensor's own event, so they stay with that sensor.
        /// </summary>
        public event Action<bool> OnParkingSensorActivated
        {
            add { parkingSensor.onActivation += value; }
            remove { parkingSensor.onActivation -= value; }
        }

        public bool IsParkingSensorActivated
        {
            get { return parkingSensor.isActivated; }
        }

        public bool IsEntityInParkingSensor
        {
            get { return parkingSensor.isEntity; }
        }

        public float LeftDistanceDetectedInParkingSensor
        {
            get { return parkingSensor.minDistanceLeft; }
        }

        public float RightDistanceDetectedInParkingSensor
        {
            get { return parkingSensor.minDistanceRight; }
        }

        public float DistanceDetectedInParkingSensor
        {
            get { return parkingSensor.minDistance; }
        }

        public float RelativeDistanceDetectedInParkingSensor
        {
            get { return parkingSensor.relativeDistance; }
        }

        public int ParkingSensorDistanceComparer
        {
            get { return parkingSensor.leftRightComparer; }
        }

        #endregion

        public bool IsDrivingInOppositeDirection
        {
            get { return roadSensor.isDrivingInOppositeDirection; }
        }

        public bool changeToLeftLane
        {
            get { return roadSensor.changeToLeftLane; }
        }

        public bool changeToRightLane
        {
            get { return roadSensor.changeToRightLane; }
        }

        public bool startCrossing
        {
            get { return roadSensor.startCrossing; }
        }

        public bool isOnABridge
        {
            get { return roadSensor.isBridge; }
        }

        public bool HasExpansionJointEntities
        {
            get { return expansionJointSensor.ExpasionJointDetected; }
        }

        public bool HasPowerLineEntities
        {
            get { return powerLineSensor.PowerLineDetected; }
        }

		/// <summary>
		/// Subscribers attach straight to the stop trigger sensor, which raises this when the
		/// player's first body enters a trigger it faced within 18 degrees.
		/// </summary>
		public event Action OnStopTriggerEnterFromRightAngle
		{
			add { stopTriggerSensor.onStopTriggerEnterFromRightAngle += value; }
			remove { stopTriggerSensor.onStopTriggerEnterFromRightAngle -= value; }
		}

		public event Action OnStopTriggerExit
		{
			add { stopTriggerSensor.onStopTriggerExit += value; }
			remove { stopTriggerSensor.onStopTriggerExit -= value; }
		}

		/// <summary>
		/// True while any watched stop trigger still holds a player collider.
		/// </summary>
		public bool IsInStopTrigger
		{
			get { return stopTriggerSensor.IsInStopTrigger; }
		}

		#endregion


		public bool HasEntitiesOfTypesAround(List<Tags> entityTag, Vector2 angle, float distanceFromRight, float distanceFromLeft)
        {
            // Delegated unchanged to the proximity sensor.
            return proximitySensor.HasEntitiesOfTypesAround(entityTag,angle,distanceFromRight, distanceFromLeft);
        }

        public void FinalizeInScene()
        {
            // Subscription happens only after sensorsList is built, so the list is set whenever
            // the orchestrator calls this.
            foreach (var sensor in sensorsList)
                sensor.FinalizeInScene();
        }
    }
}
