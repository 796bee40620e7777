/*
 * Holds the two needle gauges this panel draws: fuel level and engine temperature.
 */
using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HDES_TP_Gasoline : AbstractHComponentDescriptor
    {
        public Needle FuelNeedle;
        public Needle EngineTemperatureNeedle;
    }
}
