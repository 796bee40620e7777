/*
 * References the Image elements for the front lights and warning lamps.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
    public class HDES_BHP_Lights : AbstractHComponentDescriptor {

        public Image FrontLights;
        public Image Warning;
    }
}
