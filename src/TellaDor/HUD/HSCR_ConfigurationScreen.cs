/*
 * Screen whose monitor background follows the public ShowMonitorBackground flag and whose
 * background material is "mat_background"; everything else is inherited.
 */
using TellaDor.Services;
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HSCR_ConfigurationScreen : AbstractHScreen
    {

        public bool ShowMonitorBackground;

        public override bool MustShowMonitorBackground()
        {
            return ShowMonitorBackground;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }
    }

}
