/*
 * Holds the Texts that describe a replayed session (simulator, IP, date, hour and student) plus
 * its exit button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_Replay_GeneralPanel : AbstractHComponentDescriptor
    {
        public Text Title;
        public Text SimulatorText;
        public Text IPText;
        public Text DateText;
        public Text HourText;
        public Text StudentNameText;

        public Button ExitSession;
    }
}
