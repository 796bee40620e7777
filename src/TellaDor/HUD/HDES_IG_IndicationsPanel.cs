/*
 * An image, a title and a text, with separate CanvasGroups that let the body, header and whole
 * panel be shown or hidden apart.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_IG_IndicationsPanel : AbstractHComponentDescriptor {

        public Image indicationImage;
        public Text indicationText;
        public Text indicationTitle;
        public CanvasGroup indicationBody;
        public CanvasGroup indicationHeader;
        public CanvasGroup indicationPanel;

    }
}
