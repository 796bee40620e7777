namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// What a collision warning (front or rear) reports: off, or warning of an obstacle.
    /// </summary>
    public enum CollisionWarningStatus
    {
        Off,
        Warning
    }
}
