/*
 * Minimap parts: background, root panel and drag area GameObjects, plus the minimap Canvas.
 */
using UnityEngine;

namespace TellaDor.HUD{
    public class HDES_IG_MinimapPanel : AbstractHComponentDescriptor {

        public GameObject Background;
        public GameObject RootPanel;
        public GameObject DragArea;
        public Canvas miniMapCanvas;

    }
}
