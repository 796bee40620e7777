/*
 * Fuel, motor and neutral Images, plus a Gears Image array sized in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BP_BikeFailures : AbstractHComponentDescriptor
    {

        public Image FuelFailure;
        public Image MotorFailure;
        public Image Neutral;
        public Image[] Gears;
    }
}
