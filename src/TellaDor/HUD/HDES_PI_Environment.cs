/*
 * Thirteen environment selectables in three groups: six weather kinds (sunny, rainy, cloudy,
 * frozen, hail, snow), four times of day (day, sunset, night, dawn) and three intensities (low,
 * moderate, high).
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_PI_Environment : AbstractHComponentDescriptor {
        
        public Selectable SunnyButton;
        public Selectable RainyButton;
        public Selectable CloudyButton;
        public Selectable FrozenButton;
        public Selectable HailButton;
        public Selectable SnowButton;

        public Selectable DayButton;
        public Selectable SunsetButton;
        public Selectable NightButton;
        public Selectable DawnButton;

        public Selectable LowIntensityButton;
        public Selectable ModerateIntensityButton;
        public Selectable HighIntensityButton;
    }
}
