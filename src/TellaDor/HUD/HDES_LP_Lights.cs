/*
 * Holds the light lamp Images: beam, front and rear lights, both blinkers, and warning.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TellaDor.HUD
{
    public class HDES_LP_Lights : AbstractHComponentDescriptor
    {
        public Image BeamLights;
        public Image FrontLights;
        public Image RearLights;
        public Image LeftBlinker;
        public Image RightBlinker;
        public Image Warning;
    }
}
