/*
 * Holds brake, driver-assist and chassis lamp Images, from handbrake, ABS, ASR and ESP to tire
 * pressure, puncture and suspension failure.
 */
using TellaDor.Configuration;

using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD 
{
    public class HDES_TP_RetarderAbsAsrOthers : AbstractHComponentDescriptor
    {
        public Image HandBrake;
        public Image ASR;
        public Image ABS;
        public Image ESP;
        /// <summary>
        /// ASR and ESP each have a separate engaged lamp next to their base lamp.
        /// </summary>
        public Image ASREngaged;
        public Image ESPEngaged;
        public Image Belt;
        public Image ServiceBrake;
        public Image DifferentialLock;
        public Image StabilitySensor;
        public Image Wiper;
        public Image TirePressure;
        public Image SteeringSystemFailure;
        public Image StopRequested;
        public Image WheelMisalingnment;
        public Image Puncture;
        public Image SuspensionFailure;
        public Image ClutchBroken;
        /// <summary>
        /// The retarder is shown as a logo plus an array of level Images; AdditionalInfoFrame is a
        /// separate frame Image.
        /// </summary>
        public Image AdditionalInfoFrame;
        public Image RetarderLogo;  
        public Image[] RetarderLevels;
    }
}
