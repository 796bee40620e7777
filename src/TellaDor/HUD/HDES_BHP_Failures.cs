/*
 * Holds Image references for the oil pressure warning and battery lamps.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
    public class HDES_BHP_Failures : AbstractHComponentDescriptor {

        public Image EngineOilPressureWarning;
        public Image Battery;
    }
}
