using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Colours shared by the HUD's lists.
    /// </summary>
    public static class HUDDefaultConstants
    {
        /// <summary>
        /// Background of the even rows of a list; the odd ones are white.
        /// </summary>
        public static readonly Color BackgroundColorRow = new Color(0.9f, 0.9f, 0.9f, 1f);
    }
}
