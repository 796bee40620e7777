/*
 * Nine Image references, one per failure or warning lamp on this dashboard, and any left
 * unassigned in the Inspector stays null.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_DP_Failures : AbstractHComponentDescriptor
    {

        public Image AirPressureWarning;
        public Image EngineFailure;
        public Image TransmissionFailure;
        public Image EngineOilPressureWarning;
        public Image TransmissionOilFilterFailure;
        public Image Battery;
        public Image TipperPositionFailure;
        public Image Caution;
        public Image WaterOverheating;
    }
}
