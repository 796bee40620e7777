/*
 * Instructor readouts: two LED gear displays, an LED speed readout and a handbrake Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
	public class HDES_IG_InstructorPanel : AbstractHComponentDescriptor {
		 
        public LedGear gears;
        public LedGear littleGear;

        public LedKilometer velocity;
        public Image handBrake;

    }
}
