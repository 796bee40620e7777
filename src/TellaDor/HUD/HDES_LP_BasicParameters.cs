/*
 * Holds the HUD widgets for the basic readouts: a timer, two LED kilometer displays and three
 * bars.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace TellaDor.HUD
{
    public class HDES_LP_BasicParameters : AbstractHComponentDescriptor
    {
        public ArrayLedTimer TimeTravel;
        public LedKilometer Speed;
        public LedKilometer Height;

        public Bar Fuel;
        public Bar WaterTemperature;
        public Bar BatteryStatus;
    }
}
