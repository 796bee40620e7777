namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// What the lane departure warning reports: off, or warning that the vehicle leaves its lane.
    /// </summary>
    public enum LaneDepartureStatus
    {
        Off,
        Warning
    }
}
