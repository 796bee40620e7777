/*
 * Holds four Bar gauges: fuel, plus water, converter-oil and hydraulic-oil temperature.
 */
namespace TellaDor.HUD
{
    public class HDES_LP_Indicators : AbstractHComponentDescriptor
    {
        public Bar FuelBar;
        public Bar WaterTemperatureBar;
        public Bar ConverterOilTemperatureBar;
        public Bar HydraulicOilTemperatureBar;
    }
}
