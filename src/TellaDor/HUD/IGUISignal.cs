namespace TellaDor.HUD
{
    /// <summary>
    /// Objeto de encapsulación de la señal GUI
    /// </summary>
    public interface IGUISignal
    {
        /// <summary>
        /// Numeric signal that a GUI element sends to the screen logic.
        /// </summary>
        int signal { get; set; }
    }
}
