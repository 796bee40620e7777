namespace TellaDor.Services
{
    /// <summary>
    /// One use of an ad, as an ad service records it (IAdvertisement.SaveAdUse).
    /// </summary>
    public interface IAdUseInfo
    {
    }
}
