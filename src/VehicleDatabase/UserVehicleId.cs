/*
 * Numeric ids for the user-selectable vehicles, one per MenuKey entry with matching member names.
 * The 25 values fill 0 to 24 once each, with Error at 0.
 */
namespace VehicleDatabase
{
    //legacy
    public static class UserVehicleId
    {
        public const int Error = 0;
        /// <summary>
        /// These numbers follow a separate scheme from AllVehiclesId. Rigid_Truck is 3 here but 1
        /// there, and Urban_Bus is 5 here but 4 there, so an id from one class does not name the
        /// same vehicle in the other.
        /// </summary>
        public const int Truck_with_Trailer = 1;
        public const int Truck_Scania_R440 = 16;
        public const int Rigid_Truck = 3;
        public const int Urban_Bus = 5;
        public const int Articulated_Urban_Bus = 6;
        public const int Biarticulated_Bus = 11;
        public const int Flatbed_Truck = 7;
        public const int RoadTrain = 8;
        public const int Minibus = 10;
        public const int Minibus_Volare_W6 = 13;
        public const int Truck_with_Tanker = 2;
        public const int Chevrolet = 15;
        public const int Truck_Kenworth_with_trailer = 14;
        public const int Rigid_Truck_Volvo_Style = 4;
        public const int Yamaha_YBR_125 = 17;
        public const int Flatbed_Articulated_Truck = 9;
        public const int Snow_Pusher = 18;
        public const int Snow_Plough = 19;
        public const int KomatsuWA900 = 20;
        public const int KomatsuPC3000 = 21;
        public const int KomatsuHD985 = 22;
        public const int Tourismo_Bus = 12;
        public const int Toyota_8FG = 23;
        public const int Still_FM_X_20 = 24;

    }
}
