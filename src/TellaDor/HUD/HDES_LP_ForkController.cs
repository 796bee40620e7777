/*
 * Holds Images for two vehicle variants and for four fork controls: lift, tilt, side shifter and
 * forward shifter.
 */
using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace TellaDor.HUD
{
    public class HDES_LP_ForkController : AbstractHComponentDescriptor
    {
        public Image Toyota8FGVehicle;
        public Image StillFMX20Vehicle;

        public Image LiftInput;
        public Image TiltInput;
        public Image SideShifter;
        public Image ForwardShifter;
    }
}
