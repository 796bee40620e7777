/*
 * Screen assigned to monitor index 1 that always shows the monitor background with
 * "mat_background".
 */
namespace TellaDor.HUD
{
    public class HSCR_InGamePIScreen : AbstractHScreen
    {
        public override int GetMonitorIndexForThisScreen() {
            return 1;
        }

        public override bool MustShowMonitorBackground(){
			return true;
		}

		public override string GetMaterialBackgroundName()
		{
			return "mat_background";
		}
    }
}
