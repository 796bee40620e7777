/*
 * Holds the single needle gauge that shows vehicle velocity.
 */
using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HDES_TP_Velocity : AbstractHComponentDescriptor
    {
        public Needle VelocityNeedle;
    }
}
