/*
 * Seven Image references: beam lights, both blinkers, and day and night variants of the background
 * and the fuel needle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BP_Lights : AbstractHComponentDescriptor
    {

        public Image BeamLights;
        public Image LeftBlinker;
        public Image RightBlinker;
        public Image DayBackground;
        public Image NightBackground;
        public Image DayFuelNeedle;
        public Image NightFuelNeedle;
    }
}
