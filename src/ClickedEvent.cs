/*
 * Declares a click event delegate and its arguments: controller index, flags and pad X/Y.
 */
using UnityEngine.EventSystems;



public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);

public struct ClickedEventArgs
{
	public uint controllerIndex;
	public uint flags;
	public float padX;
	public float padY;
}
