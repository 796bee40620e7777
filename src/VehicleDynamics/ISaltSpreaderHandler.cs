namespace VehicleDynamics
{
    /// <summary>
    /// Shows the salt a snow plough's spreader throws; Init hands it the plough whose spreader it
    /// follows.
    /// </summary>
    public interface ISaltSpreaderHandler
    {
        void Init(ISnowPlow snowPlow);
    }
}
