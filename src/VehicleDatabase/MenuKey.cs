/*
 * Gives each selectable vehicle a fixed uppercase string key, plus an Error entry. The member
 * names match UserVehicleId one for one, so the two classes pair a string key with a numeric id
 * for the same vehicle.
 */
namespace VehicleDatabase
{
    public static class MenuKey
    {
        public const string Error = "ERROR";
        public const string Truck_with_Trailer = "TRAILER_TRUCK";
        public const string Truck_Scania_R440 = "TRUCK_R440";
        public const string Rigid_Truck = "RIGID_TRUCK";
        public const string Urban_Bus = "URBAN_BUS";
        public const string Articulated_Urban_Bus = "ARTICULATED_URBAN_BUS";
        public const string Biarticulated_Bus = "BIARTICULATED_URBAN_BUS";
        public const string Flatbed_Truck = "FLATBED_TRUCK";
        public const string RoadTrain = "ROAD_TRAIN";
        /// <summary>
        /// Keys do not always echo the member name: Minibus is "MICROBUS", Tourismo_Bus is "BUS",
        /// and the snow plow entries are "SNOWPLOW_SHOVEL" and "SNOWPLOW_WEDGE". Refer to the
        /// constants rather than building key strings from names.
        /// </summary>
        public const string Minibus = "MICROBUS";
        public const string Minibus_Volare_W6 = "MINIBUS_VOLARE_W6";
        public const string Truck_with_Tanker = "TANKER_TRUCK";
        public const string Chevrolet = "CAR_CHEVROLET";
        public const string Truck_Kenworth_with_trailer = "TRUCK_T680";
        public const string Rigid_Truck_Volvo_Style = "RIGID_TRUCK_VOLVO_STYLE";
        public const string Yamaha_YBR_125 = "YBR125";
        public const string Flatbed_Articulated_Truck = "FLATBED_ARTICULATED_TRUCK";
        public const string Snow_Pusher = "SNOWPLOW_SHOVEL";
        public const string Snow_Plough = "SNOWPLOW_WEDGE";
        public const string KomatsuWA900 = "KOMATSU_WA900";
        public const string KomatsuPC3000 = "KOMATSU_PC3000";
        public const string KomatsuHD985 = "KOMATSU_HD985";
        public const string Tourismo_Bus = "BUS";
        public const string Toyota_8FG = "TOYOTA_8FG";
        public const string Still_FM_X_20 = "STILL_FMX_20";

    }
}
