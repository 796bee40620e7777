/*
 * Groups three gauges, for fuel, water temperature and hydraulic oil temperature, each with a
 * needle and a filled bar. Needle is the type nested in AbstractHComponentDescriptor.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_BHP_Indicators : AbstractHComponentDescriptor
    {

        public AbstractHComponentDescriptor.Needle FuelNeedle;
        public FilledBar FuelBar;

        public AbstractHComponentDescriptor.Needle WaterTemperatureNeedle;
        public FilledBar WaterTemperatureBar;

        public AbstractHComponentDescriptor.Needle HydraulicOilTemperatureNeedle;
        public FilledBar HydraulicOilTemperatureBar;
    }
}
