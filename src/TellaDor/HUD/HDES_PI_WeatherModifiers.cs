/*
 * Holds five selectable buttons, one per weather or road modifier: fog, oil, aquaplaning, degraded
 * asphalt and dust cloud.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_WeatherModifiers : AbstractHComponentDescriptor
    {
        public Selectable FogButton;
        public Selectable OilButton;
        public Selectable AquaplaningButton;
        public Selectable DegradedAsphaltButton;
        public Selectable DustCloudButton;
    }
}
