using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
	public class HSCR_InterludeScreen : AbstractHScreenWithMessagingSupport
	{
		public override void ShowScreen(object screenData)
		{
			base.ShowScreen(screenData);
			// This null check has no effect, since the method ends right after it either way.
			if (screenData == null)
				return;
		}

		public override bool MustShowMonitorBackground()
		{
			return true;
		}

		public override string GetMaterialBackgroundName()
		{
			return "mat_background_lines";
		}
	}
}
