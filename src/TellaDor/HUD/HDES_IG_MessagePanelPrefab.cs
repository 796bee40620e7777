/*
 * Icon and message Text for one message panel entry.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_IG_MessagePanelPrefab : AbstractHComponentDescriptor {

        public Image icon;
        public Text message;
    }
}
