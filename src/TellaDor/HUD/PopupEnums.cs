namespace TellaDor.HUD
{
    /// <summary>
    /// Botones que puede mostrar un popup
    /// </summary>
    public enum BUTTON_FLAGS
    {
        /// <summary>
        /// Bit values; combine them with OR, so each new flag must be a new power of two.
        /// </summary>
        FLAG_NONE = 0,
        FLAG_ACCEPT = 1,
        FLAG_CANCEL = 2
    }

    /// <summary>
    /// Señal devuelta por un diálogo
    /// </summary>
    public enum DIALOG_SIGNAL
    {
        /// <summary>
        /// CANCEL is 0, the default value of the enum.
        /// </summary>
        CANCEL = 0,
        ACCEPT = 1
    }
}
