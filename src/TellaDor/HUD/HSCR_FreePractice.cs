/*
 * Screen whose monitor background follows the public ShowMonitorBackground flag and whose material
 * is "mat_background_lines"; showing and hiding come unchanged from the base screen.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HSCR_FreePractice : AbstractHScreen
    {
        public bool ShowMonitorBackground;
        [Inject] IConfiguration _configuration;

        public override bool MustShowMonitorBackground()
        {
            return ShowMonitorBackground;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background_lines";
        }
    }
}
