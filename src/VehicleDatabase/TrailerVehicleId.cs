/*
 * Trailer ids that repeat, name for name and value for value, the seven trailer entries of
 * AllVehiclesId, such as Cargo_Trailer 2 and Van_Trailer 8.
 */
namespace VehicleDatabase
{
    // *! don't use anymore use AllVehiclesId instead
    public static class TrailerVehicleId
    {
        public const int Cargo_Trailer = 2;
        public const int Cargo_Tanker = 3;
        public const int Flatbed_Trailer = 9;
        public const int Articuled_Bus_Trailer = 6;
        public const int BiArticulated_Middle = 11;
        public const int BiArticulated_Rear = 12;
        public const int Van_Trailer = 8;
    }
}
