/*
 * A vertical layout for messages and the message panel prefab reference.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_IG_MessagePanel : AbstractHComponentDescriptor {

        public VerticalLayoutGroup verticalLayout;
        public GameObject messagePanelPrefab;
    }
}
