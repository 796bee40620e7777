namespace VehicleDynamics
{
    /// <summary>
    /// Gear numbers as a gearbox's Gear() gives them (neutral is 0, as the results' gear times
    /// count it).
    /// </summary>
    public static class GEAR
    {
        public const int _NEUTRAL = 0;
    }
}
