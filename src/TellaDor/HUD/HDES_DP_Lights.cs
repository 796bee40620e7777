/*
 * Seven Image references for beam, cross and fog lights, each blinker, and the warning lamp.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{

    public class HDES_DP_Lights : AbstractHComponentDescriptor
    {

        public Image BeamLights;
        public Image CrossLights;
        public Image FrontFogLights;
        public Image RearFogLights;
        public Image LeftBlinker;
        public Image RightBlinker;
        public Image Warning;
    }
}
