/*
 * Lets the interior side of a windshield be set to a GLASS_STATE.
 */
using UnityEngine;

namespace TellaDor.Vehicles {
	public interface IWindshield {
		void SetInteriorGlassState(GLASS_STATE glassState);
	}
}
