/*
 * Converts between the TLayer enum and Unity layer indices or bitmasks by matching enum names to
 * layer names, and exposes a fixed minimum cargo of zero kilograms.
 */
using UnityEngine;
using System;

public static class GlobalVariableManager {
	const float _minCargo = 0f;
	public static int Layer2Mask(params TLayer[] layers) {
		int v = 0;
		foreach (TLayer l in layers) {
			// Each named layer sets its own bit; for example, layers 8 and 9 give 0x300.
			v |= 1 << LayerMask.NameToLayer(l.ToString());
		}
		return v;
	}



	public static int Layer2Index(TLayer layer) {
		return LayerMask.NameToLayer(layer.ToString());
	}

	public static TLayer Index2Layer(int layer) {		
		// Parsing ignores case, and a layer name with no TLayer member makes Enum.Parse throw.
		return (TLayer)System.Enum.Parse(typeof(TLayer), LayerMask.LayerToName(layer), true);		
	}


	public static float MinCargoKG {
		get { return _minCargo; }
	}
}
