/*
 * Shared vehicle identifiers and fixed names: Id lists each traffic vehicle kind, with Pedestrian
 * taking a separate build route in the factory, CrossingEntityId lists crossing entity kinds, and
 * the constants hold fixed light property and animation parameter names.
 */
namespace VehicleFactory
{
    [System.Serializable]
    public class TrafficVehicleInfo
    {
        public enum Id 
        {
            /// <summary>
            /// Unity serializes enum fields by numeric value, so inserting or reordering members
            /// changes which vehicle saved assets refer to.
            /// </summary>
            Focus, Golf, Caravan, RigidTruck, Bus, Motorbike, Bicycle, Pedestrian, Taxi, Minibus, Police, Firefighter, Ambulance, Impala, Suzuki, Lancia, Bus_BRT, Kenworth, Hilux, Dumper
        }

        public enum CrossingEntityId
        {
            Animal,
            Pedestrian
        }

        public const string BEAM_LIGHTS_PROPERTY_NAME = "_Beams";
        public const string DIPS_LIGHTS_PROPERTY_NAME = "_PositionDips";
        public const string BRAKE_LIGHTS_PROPERTY_NAME = "_Brakes";
        public const string LBLINKER_LIGHTS_PROPERTY_NAME = "_LBlinker";
        public const string RBLINKER_LIGHTS_PROPERTY_NAME = "_RBlinker";
        public const string EMERGENCY_LIGHTS_PROPERTY_NAME = "_Emergency";
        public const string TURNING_ANIMATION_PARAMETER = "TurningCoef";
    }
}
