/*
 * Holds the single velocimeter widget that this panel shows its speed reading on.
 */
using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HDES_LP_Velocity : AbstractHComponentDescriptor
    {
        public LedLoeaderVelocimeter Velocimeter;
    }
}
