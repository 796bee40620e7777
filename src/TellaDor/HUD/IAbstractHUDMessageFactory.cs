/*
 * Declares factory methods that build IHUDMessage objects as plain messages, popups and dialogs.
 * Each comes in a pair: one takes localization keys and the other takes ready text.
 */
namespace TellaDor.HUD
{
    public interface IAbstractHUDMessageFactory
    {
        IHUDMessage CreateLocalizedHUDMessage(string messageKey, string icon);

        IHUDMessage CreateHUDMessage(string message, string icon);

        /// <summary>
        /// The popup variants take a cancel signal, and the dialog variants below also take an
        /// accept signal.
        /// </summary>
        IHUDMessage CreateLocalizedPopupDataMessage(string messageKey, string icon, string titlekey, IGUISignal cancelSignal);

        IHUDMessage CreatePopupDataMessage(string message, string icon, string title, IGUISignal cancelSignal);

        IHUDMessage CreateLocalizedPopupDialogDataMessage(string messagekey, string icon, string titlekey, IGUISignal cancelSignal, IGUISignal acceptSignal);

        IHUDMessage CreatePopupDialogDataMessage(string message, string icon, string title, IGUISignal cancelSignal, IGUISignal acceptSignal);
    }
}
