/*
 * Holds the gear indicator Images: an array of gear Images, the forward, neutral and reverse
 * lamps, and the automatic and manual modes.
 */
using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HDES_LP_Gear : AbstractHComponentDescriptor
    {
        public Image[] Gears;

        public Image Forward;
        public Image Neutral;
        public Image Reverse;

        public Image Automatic;
        public Image Manual;
    }
}
