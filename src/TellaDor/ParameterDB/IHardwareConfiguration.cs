namespace TellaDor.ParameterDB
{
    /// <summary>
    /// Hardware configuration of the product in use (cabin, screens, devices).
    /// </summary>
    public interface IHardwareConfiguration
    {
    }
}
