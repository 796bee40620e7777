/*
 * Holds Image indicators for slow mode, fast mode and arm block.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BHP_SpecialFunctions : AbstractHComponentDescriptor
    {

        public Image SlowMode;
        public Image FastMode;
        public Image BlockArm;
    }
}
