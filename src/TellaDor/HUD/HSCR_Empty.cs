/*
 * Screen whose monitor background follows the public showMonitor flag, with the "mat_background"
 * material.
 */
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
	public class HSCR_Empty : AbstractHScreen
	{
		public bool showMonitor;

		public override bool MustShowMonitorBackground()
		{
			return showMonitor;
		}

		public override string GetMaterialBackgroundName()
		{
			return "mat_background";
		}
	}
}
