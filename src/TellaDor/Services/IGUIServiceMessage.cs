namespace TellaDor.Services
{
    /// <summary>
    /// A message the GUI service publishes on the event hub for whoever listens to HUD events.
    /// </summary>
    public interface IGUIServiceMessage
    {
    }
}
