/*
 * Holds three separate status lamp Images: seat belt, handbrake and preheating.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HDES_MSP_BeltHandbrakePreheating : AbstractHComponentDescriptor
    {
        public Image Belt;
        public Image Handbrake;
        public Image Preheating;
    }
}
