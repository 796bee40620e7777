/*
 * LED readouts for trip distance and the extended odometer.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_BP_Odometers : AbstractHComponentDescriptor
    {

        public LedBikeKilometer DistanceTraveled;
        public LedExtendedBikeKilometer Odometer;
    }
}
