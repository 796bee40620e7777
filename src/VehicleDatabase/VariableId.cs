/*
 * Integer ids naming vehicle variables such as the bus and motorcycle flags, HUD data,
 * infractions, telemetry, sounds, statistics and settings.
 */
namespace VehicleDatabase
{
    /// <summary>
    /// Used values are 0 to 5, 8, 9 and 11 to 13. Values 6, 7 and 10 are free.
    /// </summary>
    public static class VariableId
    {
        /// <summary>
        /// The constants are listed out of numeric order, but each value is distinct. Taking a new
        /// value from the free ones keeps them unique.
        /// </summary>
        public const int IsBus = 1;
        public const int IsMotorcycle = 5;
        public const int HUDDataVehicle = 8;
        public const int Infractions = 9;
        public const int Telemetry = 11;
        public const int AllowedLanes = 12;
        public const int HUDConfigurationParameters = 13;
        public const int SerializableSettings = 2;
        public const int CameraVehicleData = 0;
        public const int VehicleSounds = 3;
        public const int Statistics = 4;
    }
}
