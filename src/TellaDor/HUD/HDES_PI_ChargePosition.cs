/*
 * Nine charge position selectables in three groups of three: longitudinal front, center and back;
 * vertical top, bottom and uniform; and lateral right, left and center.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_PI_ChargePosition : AbstractHComponentDescriptor {

        public Selectable LongitudinalChargeFrontalButton;
        public Selectable LongitudinalChargeCenterButton;
        public Selectable LongitudinalChargeBackButton;

        public Selectable VerticalChargeTopButton;
        public Selectable VerticalChargeBottomButton;
        public Selectable VerticalChargeUniformButton;

        public Selectable LateralChargeRightButton;
        public Selectable LateralChargeLeftButton;
        public Selectable LateralChargeCenterButton;
    }
}
