/*
 * States a vehicle's glass can take, such as broken, muddy or clean.
 */
using UnityEngine;

namespace TellaDor.Vehicles {
	public enum GLASS_STATE {
		NORMAL,
		BROKEN,
		MUD,
		CLEAN
	}
}
