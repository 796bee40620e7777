/*
 * Holds failure lamps, the HeatNeedle and BarNeedle gauges, level readouts for oil and battery,
 * and lamps for low cooling, motor preheating, motor failure and motor oil pressure.
 */
using TellaDor.Configuration;
using TellaDor.ZMS;

using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace TellaDor.HUD 
{
    public class HDES_TP_PressionHeatBatteryOthers : AbstractHComponentDescriptor
    {
        public Image BatteryFailure;
        public Image OilFailure;
        public Image BrokenWheel;
        public Image BrokenRearview;
        public Image FuelFailure;
        public Image OverHeatedMotor;

        public Needle HeatNeedle;
        public Needle BarNeedle;

        /// <summary>
        /// OilOKLevel and BatteryOkLevel are arrays of Images, and each array is paired with the OK
        /// logo Image declared below it.
        /// </summary>
        public Image[] OilOKLevel;
        public Image[] BatteryOkLevel;

        public Image OilOkLogo;
        public Image BatteryOkLogo;  

        public Image LowCooling;
        public Image MotorPreheating;
        public Image MotorFailure;
        public Image MotorOilPressure;

    }
}
