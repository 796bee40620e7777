/*
 * Parking sensor panel parts: left and right sensor images, unit and decimal distance images, and
 * CanvasGroups for the body, header and whole panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_IG_ParkingSensorPanel : AbstractHComponentDescriptor {

        public Image LeftSensorImage;
        public Image RightSensorImage;
        public Image UnitDistanceImage;
        public Image DecimalDistanceImage;

        public CanvasGroup ParkingSensorBody;
        public CanvasGroup ParkingSensorHeader;
        public CanvasGroup ParkingSensorPanel;

    }
}
