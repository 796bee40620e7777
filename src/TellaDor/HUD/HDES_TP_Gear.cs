/*
 * Holds Images for the automatic, manual and sequential modes, plus two LED gear displays, one big
 * and one little.
 */
using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace TellaDor.HUD
{
    public class HDES_TP_Gear : AbstractHComponentDescriptor
    {
        public Image Automatic;
        public Image Manual;
        public Image Secuencial;

        public LedGear BigGear;
        public LedGear LittleGear;
    }
}
