namespace TellaDor.HUD
{
    /// <summary>
    /// Buttons of a popup made from an operation's result (IPopupData.buttons, BUTTON_FLAGS bits):
    /// OK accepts; RETRY offers to try again (accept) or to give up (cancel).
    /// </summary>
    public static class PopUpButtonType
    {
        public const int OK_BUTTON = (int)BUTTON_FLAGS.FLAG_ACCEPT;
        public const int RETRY_BUTTON = (int)BUTTON_FLAGS.FLAG_ACCEPT | (int)BUTTON_FLAGS.FLAG_CANCEL;
    }
}
