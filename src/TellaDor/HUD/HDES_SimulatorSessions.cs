/*
 * Holds the sessions list grid and the button that opens a local replay.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_SimulatorSessions : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup Grid;
        public Button LocalReplayButton;
    }
}
