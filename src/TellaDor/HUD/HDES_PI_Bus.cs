/*
 * Selectables for the bus stop request and waiting travelers actions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_PI_Bus : AbstractHComponentDescriptor {

        public Selectable stopRequestButton;
        public Selectable travelersWaitingButton;
    }
}
