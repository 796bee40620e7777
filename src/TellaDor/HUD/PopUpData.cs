using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Data of a popup. Unless set otherwise it goes on the main monitor and sends the screen
    /// behind while it is shown.
    /// </summary>
    public class PopUpData : ScriptableObject, IPopupData
    {
        public string title { get; set; }
        public string message { get; set; }
        public string icon { get; set; }
        public string atlas { get; set; }
        public int buttons { get; set; }
        public float closeAt { get; set; }
        public bool autoClose { get; set; }
        public bool hideScreenOnShow { get; set; } = true;
        public bool defaultMonitor { get; set; } = true;
        public int numMonitorContainer { get; set; }
        public string acceptButtonSignal { get; set; }
        public string cancelButtonSignal { get; set; }
    }
}
