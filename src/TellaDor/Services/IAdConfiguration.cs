namespace TellaDor.Services
{
    /// <summary>
    /// Settings an ad service is configured with (IAdvertisement.Configure).
    /// </summary>
    public interface IAdConfiguration
    {
    }
}
