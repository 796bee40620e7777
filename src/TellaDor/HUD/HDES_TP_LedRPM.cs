/*
 * Holds an LED tachometer and the integer startNumberRPMAnimation that is stored alongside it.
 */
using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HDES_TP_LedRPM : AbstractHComponentDescriptor
    {
        public LedLoeaderTachometer Tachometer;
        public int startNumberRPMAnimation;
    }
}
