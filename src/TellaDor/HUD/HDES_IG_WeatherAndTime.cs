/*
 * Two icon Images, one for weather and one for time of day.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_IG_WeatherAndTime : AbstractHComponentDescriptor {

        public Image weatherIcon;
        public Image timeIcon;
    }
}
