using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// HUD layout of the product: one HUD monitor per entry, placed left to right, on the screen
    /// position named. The Left or Eyes entry holds the main monitor.
    /// </summary>
    public class HudScreenConfiguration : ScriptableObject
    {
        public List<ScreenConfiguration.ScreenPosition> hudPositions;
    }
}
