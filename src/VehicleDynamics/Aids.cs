using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The driver aids: ABS, ESP and ASR, each active (switched on by the driver), enabled (fitted
    /// and allowed) and engaged while active and enabled and the wheels would slip: locking under
    /// a brake past slipInput while moving faster than lockingSpeed (ABS), spinning under a
    /// throttle past slipInput below spinningSpeed (ASR), either (ESP); the pedals are read from
    /// the input channel of the data bus (scaled by 10000), the speed from Utils. And the
    /// differential lock, active or not.
    /// </summary>
    public class Aids : MonoBehaviour, IAids, IVehiclePhysicsReliant
    {
        [SerializeField] private bool absActive = true;
        [SerializeField] private bool absEnabled = true;
        [SerializeField] private bool espActive;
        [SerializeField] private bool espEnabled = true;
        [SerializeField] private bool asrActive = true;
        [SerializeField] private bool asrEnabled = true;
        [SerializeField] private bool differentialLockActive;
        [SerializeField] private float slipInput = 0.8f;
        [SerializeField] private float lockingSpeed = 1f;
        [SerializeField] private float spinningSpeed = 5f;

        private VehicleBase vehicle;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
        }

        public bool IsAbsActive { get { return absActive; } }

        public bool IsAbsEnabled { get { return absEnabled; } }

        public bool IsAbsEngaged { get { return absActive && absEnabled && WheelsLock(); } }

        public bool IsDifferentialLockActive { get { return differentialLockActive; } }

        public bool IsEspActive { get { return espActive; } }

        public bool IsEspEnabled { get { return espEnabled; } }

        public bool IsEspEngaged { get { return espActive && espEnabled && (WheelsLock() || WheelsSpin()); } }

        public bool IsAsrActive { get { return asrActive; } }

        public bool IsAsrEnabled { get { return asrEnabled; } }

        public bool IsAsrEngaged { get { return asrActive && asrEnabled && WheelsSpin(); } }

        public void SetAbsActive(bool active)
        {
            absActive = active;
        }

        public void SetAbsEnabled(bool enabled)
        {
            absEnabled = enabled;
        }

        public bool ToggleAbs()
        {
            return absActive = !absActive;
        }

        public void SetDifferentialLockActive(bool active)
        {
            differentialLockActive = active;
        }

        public bool ToggleDifferentialLock()
        {
            return differentialLockActive = !differentialLockActive;
        }

        public void SetEspActive(bool active)
        {
            espActive = active;
        }

        public void SetEspEnabled(bool enabled)
        {
            espEnabled = enabled;
        }

        public bool ToggleEsp()
        {
            return espActive = !espActive;
        }

        public void SetAsrActive(bool active)
        {
            asrActive = active;
        }

        public void SetAsrEnabled(bool enabled)
        {
            asrEnabled = enabled;
        }

        public bool ToggleAsr()
        {
            return asrActive = !asrActive;
        }

        private bool WheelsLock()
        {
            return vehicle != null && Utils.InputAxis(vehicle, Utils.InputBrake) >= slipInput && Mathf.Abs(Utils.SpeedInMeterPerSecond(vehicle)) > lockingSpeed;
        }

        private bool WheelsSpin()
        {
            return vehicle != null && Utils.InputAxis(vehicle, Utils.InputThrottle) >= slipInput && Mathf.Abs(Utils.SpeedInMeterPerSecond(vehicle)) < spinningSpeed;
        }
    }
}
