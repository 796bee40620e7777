/*
 * Screen assigned to monitor index 3 that always shows the monitor background with
 * "mat_background".
 */
namespace TellaDor.HUD
{
    public class HSCR_InGamePOScreen : AbstractHScreen
    {
        public override int GetMonitorIndexForThisScreen() {
            return 3;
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
