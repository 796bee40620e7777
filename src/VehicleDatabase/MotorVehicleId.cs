/*
 * Motor vehicle ids whose 20 names and values repeat the motor entries of AllVehiclesId, such as
 * Truck 0, Urban_Bus 4 and Toyota_8FG 26.
 */
namespace VehicleDatabase
{
    // *! don't use anymore use AllVehiclesId instead
    public static class MotorVehicleId
    {
        /// <summary>
        /// The values are literal copies, not references to AllVehiclesId, so changing a number
        /// there leaves this copy as it is.
        /// </summary>
        public const int Truck = 0;
        public const int Kenworth_T680 = 17;
        public const int Scania_R440 = 19;
        public const int Rigid_Truck = 1;
        public const int Flatbed_Truck = 7;
        public const int Snow_Pusher = 24;
        public const int Snow_Plough = 25;
        public const int Articuled_Urban_Bus = 5;
        public const int Minibus = 10;
        public const int Minibus_Volare_W6 = 14;
        public const int Chevrolet = 18;
        public const int Truck_Volvo_Style = 16;
        public const int Yamaha_YBR_125 = 20;
        public const int KomatsuWA900 = 21;
        public const int KomatsuPC3000 = 22;
        public const int KomatsuHD985 = 23;
        public const int Tourismo_Bus = 13;
        public const int Urban_Bus = 4;
        public const int Rigid_Truck_Volvo_Style = 15;
        public const int Toyota_8FG = 26;
    }
}
