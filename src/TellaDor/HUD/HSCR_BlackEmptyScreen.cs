/*
 * Screen that always shows the monitor background, using the "mat_background" material.
 */
namespace TellaDor.HUD
{
    public class HSCR_BlackEmptyScreen : AbstractHScreen
    {
		public override bool MustShowMonitorBackground(){
			return true;
		}

		public override string GetMaterialBackgroundName()
		{
			return "mat_background";
		}
    }
}
