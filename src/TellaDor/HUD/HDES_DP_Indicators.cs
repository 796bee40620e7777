/*
 * Bar gauges for fuel, water, converter oil, hydraulic oil, retarder and retarder oil temperature,
 * with RetarderIcon as the only Image.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_DP_Indicators : AbstractHComponentDescriptor
    {

        public Bar FuelBar;
        public Bar WaterTemperatureBar;
        public Bar ConverterOilTemperatureBar;
        public Bar HydraulicOilTemperatureBar;
        public Bar Retarder;
        public Image RetarderIcon;
        public Bar RetarderOilTemperature;
    }
}
