namespace TellaDor.HUD
{
    /// <summary>
    /// Objeto de datos de la ventana popup
    /// </summary>
    public interface IPopupData
    {
        /// <summary>
        /// Title, text, icon and atlas shown in the popup.
        /// </summary>
        string title { get; set; }

        string message { get; set; }

        string icon { get; set; }

        string atlas { get; set; }

        /// <summary>
        /// Holds a combination of BUTTON_FLAGS values; 3 shows both Accept and Cancel.
        /// </summary>
        int buttons { get; set; } // FLAGS para decir cuales son los botones que hay en pantalla

        /// <summary>
        /// Used together with autoClose to close the popup by itself.
        /// </summary>
        float closeAt { get; set; }

        bool autoClose { get; set; }

        /// <summary>
        /// When true, the screen underneath is hidden while the popup is shown.
        /// </summary>
        bool hideScreenOnShow { get; set; }

        /// <summary>
        /// When false, numMonitorContainer chooses the monitor.
        /// </summary>
        bool defaultMonitor { get; set; }

        int numMonitorContainer { get; set; }

        /// <summary>
        /// Signal names sent when Accept or Cancel is pressed.
        /// </summary>
        string acceptButtonSignal { get; set; }

        string cancelButtonSignal { get; set; }
    }
}
