/*
 * Four traffic intensity selectables: none, few, medium and many.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_PI_TrafficIntensity : AbstractHComponentDescriptor {

        public Selectable noneTrafficButton;
        public Selectable fewTrafficButton;
        public Selectable mediumTrafficButton;
        public Selectable manyTrafficButton;
    }
}
