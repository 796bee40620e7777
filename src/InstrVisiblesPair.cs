/*
 * Pairs an identifier string with a visibility flag that starts true.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using Object = System.Object;

public class InstrVisiblesPair {
	public string identifier;
	public bool visible = true;
}
