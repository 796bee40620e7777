using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The speed control device (cruise control and speed limiter): the terms in which a device
    /// reports what it does (its mode) and how far it has been engaged (its status), and the
    /// device. Its mode is the function enabled, cruise control before speed limiter; preselected,
    /// it is activated at the current speed (from the data bus, Utils) or at the one memorised at
    /// its last setting, and holds that target. Brake, clutch or retarder hand an active cruise
    /// control back to preselected; throttle at or above an active speed limit is trying to move
    /// faster, reported once each time it starts.
    /// </summary>
    public class SpeedControlDevice : MonoBehaviour, ISpeedControlDevice, IVehiclePhysicsReliant
    {
        public enum Mode
        {
            None,
            CruiseControl,
            SpeedLimiter
        }

        public enum Status
        {
            Off,
            Preselected,
            Active
        }

        private const float MeterPerSecondToKmH = 3.6f;

        [SerializeField] private bool cruiseControlEnabled;
        [SerializeField] private bool speedLimiterEnabled = true;
        [SerializeField] private float speedLimitStep = 1f;
        [SerializeField] private float longSpeedLimitStep = 10f;

        private VehicleBase vehicle;
        private Status status = Status.Off;
        private float speedLimit;
        private float cruiseSpeed;
        private float memorizedSpeedLimit;
        private float memorizedCruiseSpeed;
        private bool tryingMoveFaster;

        public event Action OnModeChanged;
        public event Action OnStatusChanged;
        public event Action OnTryingMoveFasterThanSpeedLimit;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
        }

        public Mode CurrentMode
        {
            get { return cruiseControlEnabled ? Mode.CruiseControl : speedLimiterEnabled ? Mode.SpeedLimiter : Mode.None; }
        }

        public Status CurrentStatus { get { return status; } }

        public bool IsPreselected { get { return status == Status.Preselected; } }

        public bool IsActive { get { return status == Status.Active; } }

        public bool IsCruiseControlEnabled { get { return cruiseControlEnabled; } }

        public bool IsSpeedLimiterEnabled { get { return speedLimiterEnabled; } }

        public float TargetSpeedInKmH
        {
            get { return !IsActive ? 0f : CurrentMode == Mode.CruiseControl ? cruiseSpeed : speedLimit; }
        }

        public float SpeedLimit { get { return speedLimit; } }

        public float CruiseSpeed { get { return cruiseSpeed; } }

        public bool IsTriyingMoveFasterThanSpeedLimit { get { return tryingMoveFaster; } }

        public void SetOtherSystemsInput(float throttlePedal, float brakePedal, float clutchPedal, bool retarderLever)
        {
            if (IsActive && CurrentMode == Mode.CruiseControl && (brakePedal > 0f || clutchPedal > 0f || retarderLever))
            {
                SetStatus(Status.Preselected);
            }
            var trying = IsActive && CurrentMode == Mode.SpeedLimiter && throttlePedal > 0f && CurrentSpeedInKmH() >= speedLimit;
            if (trying && !tryingMoveFaster && OnTryingMoveFasterThanSpeedLimit != null)
            {
                OnTryingMoveFasterThanSpeedLimit();
            }
            tryingMoveFaster = trying;
        }

        /// <summary>
        /// Changing the function switches the device off.
        /// </summary>
        public void SetCruiseControlEnabled(bool enabled)
        {
            var mode = CurrentMode;
            cruiseControlEnabled = enabled;
            CheckModeChanged(mode);
        }

        public void SetSpeedLimiterEnabled(bool enabled)
        {
            var mode = CurrentMode;
            speedLimiterEnabled = enabled;
            CheckModeChanged(mode);
        }

        public void Preselect()
        {
            if (CurrentMode != Mode.None)
            {
                SetStatus(Status.Preselected);
            }
        }

        public void ActiveAndSetMemorizedSpeedAsSpeedLimit()
        {
            Activate(Mode.SpeedLimiter, memorizedSpeedLimit);
        }

        public void ActiveAndSetCurrentSpeedAsSpeedLimit()
        {
            Activate(Mode.SpeedLimiter, CurrentSpeedInKmH());
        }

        public void ActiveAndSetMemorizedSpeedAsCruiseSpeed()
        {
            Activate(Mode.CruiseControl, memorizedCruiseSpeed);
        }

        public void ActiveAndSetCurrentSpeedAsCruiseSpeed()
        {
            Activate(Mode.CruiseControl, CurrentSpeedInKmH());
        }

        public void Deactive()
        {
            SetStatus(Status.Off);
        }

        public void IncreaseSpeedLimit()
        {
            AdjustSpeedLimit(speedLimitStep);
        }

        public void LongIncreaseSpeedLimit()
        {
            AdjustSpeedLimit(longSpeedLimitStep);
        }

        public void DecreaseSpeedLimit()
        {
            AdjustSpeedLimit(-speedLimitStep);
        }

        public void LongDecreaseSpeedLimit()
        {
            AdjustSpeedLimit(-longSpeedLimitStep);
        }

        /// <summary>
        /// Only from preselected or active, in the device's mode, at a speed above 0.
        /// </summary>
        private void Activate(Mode function, float speed)
        {
            if (status == Status.Off || CurrentMode != function || speed <= 0f)
            {
                return;
            }
            if (function == Mode.SpeedLimiter)
            {
                speedLimit = memorizedSpeedLimit = speed;
            }
            else
            {
                cruiseSpeed = memorizedCruiseSpeed = speed;
            }
            SetStatus(Status.Active);
        }

        /// <summary>
        /// An active speed limit moves by the step, down to one step at least.
        /// </summary>
        private void AdjustSpeedLimit(float step)
        {
            if (IsActive && CurrentMode == Mode.SpeedLimiter)
            {
                speedLimit = memorizedSpeedLimit = Mathf.Max(speedLimitStep, speedLimit + step);
            }
        }

        private float CurrentSpeedInKmH()
        {
            return vehicle != null ? Utils.SpeedInMeterPerSecond(vehicle) * MeterPerSecondToKmH : 0f;
        }

        private void CheckModeChanged(Mode mode)
        {
            if (CurrentMode != mode)
            {
                SetStatus(Status.Off);
                if (OnModeChanged != null)
                {
                    OnModeChanged();
                }
            }
        }

        private void SetStatus(Status newStatus)
        {
            if (status != newStatus)
            {
                status = newStatus;
                if (OnStatusChanged != null)
                {
                    OnStatusChanged();
                }
            }
        }
    }
}
