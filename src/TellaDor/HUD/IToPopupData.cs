/*
 * Converts an object with a settable Title into a PopUpData instance.
 */
namespace TellaDor.HUD
{
    public interface IToPopupData
    {
        string Title { get; set; }
        PopUpData ToPopupData();
    }
}
