namespace TellaDor.HUD.DataObject
{
    /// <summary>
    /// Marks the data a screen receives when the GUI service changes to it.
    /// </summary>
    public interface IScreenData
    {
    }
}
