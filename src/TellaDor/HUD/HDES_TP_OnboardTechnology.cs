/*
 * Holds the speed limiter and cruise control readouts, each an LED speed display plus an Image,
 * and a third Image for the tempomat.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace TellaDor.HUD
{
    public class HDES_TP_OnboardTechnology : AbstractHComponentDescriptor
    {
        public LedKilometer LimiterSpeed;
        public LedKilometer CruiseControlSpeed;

        public Image LimiterImage;
        public Image CruiseControlImage;
        public Image TempomatArtImage;
    }
}
