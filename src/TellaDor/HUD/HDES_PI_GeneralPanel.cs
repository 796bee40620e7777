/*
 * Holds the Text used as this panel's title.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_PI_GeneralPanel : AbstractHComponentDescriptor {

        public Text Title;

    }
}
