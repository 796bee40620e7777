/*
 * Holds one Image per failure or warning lamp, ten in all, from engine overheating to water
 * overheating; the class has no behavior of its own.
 */
using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace TellaDor.HUD
{
    public class HDES_LP_Failures : AbstractHComponentDescriptor
    {
        public Image EngineOverheatingFailure;
        public Image EngineFailure;
        public Image EngineOilLevelWarning;
        public Image EngineOilPressureWarning;
        public Image BrakeOilPressureWarning;
        public Image Battery;
        public Image AirScrubberObstruction;
        public Image TransmissionInterruption;
        public Image Caution;
        public Image WaterOverheating;
    }
}
