/*
 * Holds the replays list screen: a vertical grid for the rows, back and update buttons, and Texts
 * for the serial number and the simulator.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HDES_SimulatorReplays : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup Grid;
        public Button BackButton;
        public Button UpdateButton;
        public Text SerialNumberText;
        public Text SimulatorPIText;
    }
}
