/*
 * Combined cruise control and speed limiter contract. It takes pedal and retarder input from other
 * systems, enables either function, and preselects. It activates with the memorized or the current
 * speed as target, deactivates, and steps the speed limit in short or long increments. Events
 * report mode and status changes and attempts to exceed the limit.
 */
using System;

namespace VehicleDynamics 
{
    public interface ISpeedControlDevice 
    {
        SpeedControlDevice.Mode CurrentMode { get; }
        SpeedControlDevice.Status CurrentStatus { get; }
        bool IsPreselected { get; }
        bool IsActive { get; }
        bool IsCruiseControlEnabled { get; }
        bool IsSpeedLimiterEnabled { get; }
        float TargetSpeedInKmH { get; }
        float SpeedLimit { get; }
        float CruiseSpeed { get; }
        bool IsTriyingMoveFasterThanSpeedLimit {get;}

        event Action OnModeChanged;
        event Action OnStatusChanged;
        event Action OnTryingMoveFasterThanSpeedLimit;
        /// <summary>
        /// The three pedals are floats, while the retarder lever is a bool.
        /// </summary>
        void SetOtherSystemsInput(float throttlePedal, float brakePedal, float clutchPedal, bool retarderLever);
        void SetCruiseControlEnabled(bool enabled);
        void SetSpeedLimiterEnabled(bool enabled);
        void Preselect();
        void ActiveAndSetMemorizedSpeedAsSpeedLimit();
        void ActiveAndSetCurrentSpeedAsSpeedLimit();
        void ActiveAndSetMemorizedSpeedAsCruiseSpeed();
        void ActiveAndSetCurrentSpeedAsCruiseSpeed();
        void Deactive();
        void IncreaseSpeedLimit();
        void LongIncreaseSpeedLimit();
        void DecreaseSpeedLimit();
        void LongDecreaseSpeedLimit();
    }
}
