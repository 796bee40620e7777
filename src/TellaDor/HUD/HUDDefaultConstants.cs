using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Values shared by the HUD's widgets.
    /// </summary>
    public static class HUDDefaultConstants
    {
        /// <summary>
        /// Background of the even rows of a list; odd rows are white.
        /// </summary>
        public static readonly Color BackgroundColorRow = new Color(0.9f, 0.92f, 0.95f, 1f);
    }
}
