using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The vehicle's wheels as the physics have them: their states in the physics' order, axle by
    /// axle from the front, each axle with the same number of wheels (two on a truck, one on a
    /// motorcycle). An axle's Default wheel is its first one. The sleep settings are kept here.
    /// </summary>
    public class Wheels : MonoBehaviour, IWheels, IVehiclePhysicsReliant
    {
        [SerializeField] private int wheelsPerAxle = 2;
        [SerializeField] private float wheelSleepVelocity = 0.2f;
        [SerializeField] private VehicleBase.VehicleSleepCriteria sleepCriteria = new VehicleBase.VehicleSleepCriteria();

        private VehicleBase vehicle;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
        }

        public void Initialize()
        {
        }

        public void Deinitialize()
        {
        }

        public float GetWheelSleepVelocity()
        {
            return wheelSleepVelocity;
        }

        public VehicleBase.WheelState[] WheelStates()
        {
            return vehicle.wheelState;
        }

        public VehicleBase.VehicleSleepCriteria GetSleepCriteria()
        {
            return sleepCriteria;
        }

        /// <summary>
        /// e.g. axle 1 of a truck is wheel 2.
        /// </summary>
        public int GetWheelIndex(int axle, VehicleBase.WheelPos position = VehicleBase.WheelPos.Default)
        {
            return axle * wheelsPerAxle;
        }
    }
}
