/*
 * Three selectables named for low, mid and high charge viscosity.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_PI_ChargeViscosity : AbstractHComponentDescriptor {

        public Selectable LowViscositySelectable;
        public Selectable MidViscositySelectable;
        public Selectable HighViscositySelectable;
    }
}
