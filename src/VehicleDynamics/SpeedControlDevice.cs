namespace VehicleDynamics
{
    /// <summary>
    /// The speed control device (cruise control and speed limiter): the terms in which a device
    /// reports what it does (its mode) and how far it has been engaged (its status).
    /// </summary>
    public class SpeedControlDevice
    {
        public enum Mode
        {
            None,
            CruiseControl,
            SpeedLimiter
        }

        public enum Status
        {
            Off,
            Preselected,
            Active
        }
    }
}
