/*
 * Screen with an inspector-set monitor background and the "mat_background" material; showing only
 * defers to the base screen.
 */
using TellaDor.HUD;
using UnityEngine;

public class HSCR_ExerciseConfirmation : AbstractHScreen
{
	public bool ShowMonitorBackground;

	public override void ShowScreen(object screenData)
	{
		base.ShowScreen(screenData);
	}

	public override bool MustShowMonitorBackground()
	{
		return ShowMonitorBackground;
	}

	public override string GetMaterialBackgroundName()
	{
		return "mat_background";
	}
}
