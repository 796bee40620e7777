namespace TellaDor.HUD
{
    /// <summary>
    /// Buttons of an error popup of the FSM actions (IPopupData.buttons, BUTTON_FLAGS bits): OK
    /// accepts and goes on, Exit signals cancel and leaves.
    /// </summary>
    public static class PopUpButtonOptions
    {
        public const int OK = (int)BUTTON_FLAGS.FLAG_ACCEPT;
        public const int Exit = (int)BUTTON_FLAGS.FLAG_CANCEL;
    }
}
