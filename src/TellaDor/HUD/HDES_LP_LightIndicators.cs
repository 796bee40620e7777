/*
 * Holds eight warning-lamp Images, from general warning and motor failure to slow-speed mode, foot
 * switch, parking brake and seat belt.
 */
using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace TellaDor.HUD
{
    public class HDES_LP_LightIndicators : AbstractHComponentDescriptor
    {
        public Image Warning;
        public Image MotorFailure;
        public Image HighTemperature;
        public Image OilPressure;
        public Image SlowSpeedMode;
        public Image FootSwitchRequired;
        public Image ParkingBreak;
        public Image SeatBelt;
    }
}
