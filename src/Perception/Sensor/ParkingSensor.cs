using System;
using UnityEngine;
using VehicleDynamics;

namespace Perception.Sensor
{
    /// <summary>
    /// The rear parking aid: active while the main vehicle is in reverse (telling each change),
    /// it measures from its left and right emitters, along their forward axis, the distance to the
    /// nearest collider within maxDistance, as of its last update.
    /// </summary>
    [Serializable]
    public class ParkingSensor : SensorBase
    {
        public event Action<bool> onActivation;

        public Transform leftEmitter;
        public Transform rightEmitter;
        [Range(0.1f, 10)]
        public float maxDistance = 2f;

        [HideInInspector]
        public bool isActivated;
        [HideInInspector]
        public bool isEntity;
        [HideInInspector]
        public float minDistanceLeft;
        [HideInInspector]
        public float minDistanceRight;
        [HideInInspector]
        public float minDistance;
        /// <summary>
        /// The nearest distance over maxDistance: 0 touching, 1 nothing in range.
        /// </summary>
        [HideInInspector]
        public float relativeDistance = 1f;
        /// <summary>
        /// -1 when the left side is nearer, 1 when the right one is, 0 when both are as near.
        /// </summary>
        [HideInInspector]
        public int leftRightComparer;

        private IVehicleService vehicleService;

        public void Init(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        public override void Update()
        {
            if (!enabled)
            {
                return;
            }

            UpdateActivation();
            if (!isActivated)
            {
                return;
            }

            minDistanceLeft = Measure(leftEmitter);
            minDistanceRight = Measure(rightEmitter);
            minDistance = Mathf.Min(minDistanceLeft, minDistanceRight);
            isEntity = minDistance < maxDistance;
            relativeDistance = minDistance / maxDistance;
            leftRightComparer = minDistanceLeft.CompareTo(minDistanceRight);
        }

        private void UpdateActivation()
        {
            IGearbox gearbox = vehicleService.IsServiceReady ? vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>() : null;
            bool activated = ObjectUtil.IsNotNull(gearbox) && gearbox.Gear() < 0;
            if (activated != isActivated)
            {
                isActivated = activated;
                onActivation?.Invoke(activated);
            }
        }

        private float Measure(Transform emitter)
        {
            RaycastHit hit;
            if (Physics.Raycast(emitter.position, emitter.forward, out hit, maxDistance, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
            {
                return hit.distance;
            }
            return maxDistance;
        }

        public override void FinalizeInScene()
        {
        }
    }
}
