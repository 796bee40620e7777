using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The engine as the vehicle has it: its speed and state read back from the vehicle channel of
    /// the data bus (Utils), its rpm range and torque set on the vehicle. It works while the physics
    /// say so and fuel reaches it: the fuel tank gives it the ratio of the fuel it asks for, which
    /// scales its torque; a blocked fuel flow or no fuel stops it. Stopped with the key on, it is
    /// stalled.
    /// </summary>
    public class Engine : MonoBehaviour, IEngine
    {
        [SerializeField] private float idleRpm = 600f;
        [SerializeField] private float minRpm = 400f;
        [SerializeField] private float maxRpm = 2500f;
        [SerializeField] private float maxTorque = 2000f;

        private VehicleBase vehicle;
        private bool fuelBlocked;
        private float fuelRatio = 1f;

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

        public void BlockFuelFlow(bool isBlocked)
        {
            fuelBlocked = isBlocked;
        }

        public void SetFuelRatio(float ratio)
        {
            fuelRatio = Mathf.Clamp01(ratio);
        }

        public float Rpm()
        {
            return IsWorking() ? Utils.EngineRpm(vehicle) : 0f;
        }

        public float IdleRpm { get { return idleRpm; } }

        public float MinRpm { get { return minRpm; } }

        public float MaxRpm { get { return maxRpm; } }

        /// <summary>
        /// The throttle's share of the maximum torque, times the fuel ratio; none while stopped.
        /// </summary>
        public float Torque()
        {
            return IsWorking() ? maxTorque * fuelRatio * Utils.InputAxis(vehicle, Utils.InputThrottle) : 0f;
        }

        public bool IsStalled()
        {
            return !IsWorking() && !Utils.IsOff(vehicle);
        }

        public bool IsWorking()
        {
            return Utils.IsEngineWorking(vehicle) && !fuelBlocked && fuelRatio > 0f;
        }
    }
}
