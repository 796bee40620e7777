using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// Reads the engine, fuel, speed and key state from the vehicle's data bus, where values are
    /// integers scaled by 1000 (e.g. 12.5 m/s is stored as 12500), and converts input values into
    /// that form.
    /// </summary>
    public static class Utils
    {
        #region Data bus ids
        // Input channel
        public const int InputSteer = 0;
        public const int InputThrottle = 1;
        public const int InputBrake = 2;
        public const int InputClutch = 4;
        private const int InputKey = 9;
        // Vehicle channel
        private const int VehicleSpeed = 0;
        private const int VehicleEngineRpm = 1;
        private const int VehicleEngineWorking = 3;
        private const int VehicleEngineFuelRate = 9;
        #endregion

        private const float DataBusScale = 1000f;
        public const float InputAxisScale = 10000f;

        /// <summary>
        /// An axis of the input channel (pedals and steering, stored scaled by InputAxisScale), e.g.
        /// 2500 reads 0.25.
        /// </summary>
        public static float InputAxis(VehicleBase vehicle, int id)
        {
            return vehicle.data.Get(Channel.Input, id) / InputAxisScale;
        }

        /// <summary>
        /// Fuel the engine takes now, in g/s.
        /// </summary>
        public static float GetEngineFuelRate(VehicleBase vehicle)
        {
            return vehicle.data.Get(Channel.Vehicle, VehicleEngineFuelRate) / DataBusScale;
        }

        /// <summary>
        /// Signed forward speed: negative while moving backwards.
        /// </summary>
        public static float SpeedInMeterPerSecond(VehicleBase vehicle)
        {
            return vehicle.data.Get(Channel.Vehicle, VehicleSpeed) / DataBusScale;
        }

        /// <summary>
        /// The ignition key is off (-1); contact (0) and start (1) count as on.
        /// </summary>
        public static bool IsOff(VehicleBase vehicle)
        {
            return vehicle.data.Get(Channel.Input, InputKey) < 0;
        }

        public static float EngineRpm(VehicleBase vehicle)
        {
            return vehicle.data.Get(Channel.Vehicle, VehicleEngineRpm) / DataBusScale;
        }

        public static bool IsEngineWorking(VehicleBase vehicle)
        {
            return vehicle.data.Get(Channel.Vehicle, VehicleEngineWorking) != 0;
        }

        /// <summary>
        /// The top speed of the vehicle the physics belong to, or defaultMaxSpeed when they belong
        /// to none.
        /// </summary>
        public static float MaxSpeedInKmPerHour(VehicleBase vehicle, float defaultMaxSpeed)
        {
            IVehicle owner = vehicle.GetComponentInParent<IVehicle>();
            return owner != null ? owner.MaxSpeedInKilometersPerHour() : defaultMaxSpeed;
        }

        /// <summary>
        /// A value as the data bus stores it: multiplied by the scale and rounded, e.g. 0.25 with
        /// 10000 gives 2500.
        /// </summary>
        public static int Float2ODBII(float value, float scale)
        {
            return Mathf.RoundToInt(value * scale);
        }
    }
}
