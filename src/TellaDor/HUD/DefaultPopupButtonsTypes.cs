namespace TellaDor.HUD
{
    /// <summary>
    /// Button sets of the default popups, as BUTTON_FLAGS combinations for IPopupData.buttons.
    /// </summary>
    public enum DefaultPopupButtonsTypes
    {
        OkButtonPopUp = (int)BUTTON_FLAGS.FLAG_ACCEPT
    }
}
