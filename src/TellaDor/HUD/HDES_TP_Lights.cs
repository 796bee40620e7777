/*
 * Holds the light lamps (dipped, full beam, fog, position, warning, lights failure, blinkers) and
 * paired background Images: day and night, bus and truck central panels, plus the RPM background.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TellaDor.HUD
{
    public class HDES_TP_Lights : AbstractHComponentDescriptor
    {
        public Image BeamLights;
        public Image FullBeamLights;
        public Image FrontFogLights;
        public Image RearFogLights;
        public Image PositionLights;
        public Image Warning;
        public Image lightsFailure;
        public Image LeftBlinker;
        public Image RightBlinker;

        public Image DayBackground;
        public Image NightBackground;

        public Image CentralPanelBus;
        public Image CentralPanelTruck;

        public Image RPMBackground;                      
    }
}
