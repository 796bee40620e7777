/*
 * Gives every vehicle type, motor vehicles and trailers alike, one integer id. The 27 values cover
 * 0 to 26 once each, with no gap or repeat, so the next unused id is 27.
 */
namespace VehicleDatabase
{
    public static class AllVehiclesId
    {
        /// <summary>
        /// Ids are grouped by vehicle kind, not by number, so the value after the last line of a
        /// group is usually already taken.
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




        /// <summary>
        /// Trailer ids interleave with motor ids: Cargo_Trailer is 2, between Rigid_Truck 1 and
        /// Urban_Bus 4. An id alone therefore cannot be range-checked to tell a trailer from a
        /// motor vehicle.
        /// </summary>
        public const int Cargo_Trailer = 2;
        public const int Cargo_Tanker = 3;
        public const int Flatbed_Trailer = 9;
        public const int Articuled_Bus_Trailer = 6;
        public const int BiArticulated_Middle = 11;
        public const int BiArticulated_Rear = 12;
        public const int Van_Trailer = 8;



    }
}
