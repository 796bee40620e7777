namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Environment event
    /// </summary>
    public delegate void EnvironmentEventDelegate(IEnvironmentEvent environmentEvent, bool isEnabled);

    /// <summary>
    /// An environment event identified by its id and its localisation key.
    /// </summary>
    public interface IEnvironmentEvent
    {
        // Environment event ID
        int EventID { get; }

        //Env. localization key
        string LocalizationKey { get; }
    }
}
