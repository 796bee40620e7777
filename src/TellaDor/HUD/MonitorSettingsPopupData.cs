namespace TellaDor.HUD
{
    /// <summary>
    /// Data of the monitor settings popup, which moves and scales the HUD monitors.
    /// </summary>
    public class MonitorSettingsPopupData : PopUpData
    {
    }
}
