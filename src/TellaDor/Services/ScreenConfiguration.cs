using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Screen layout of the product, read by the global camera service: for each screen position,
    /// the display that shows it and its size in pixels. Positions that share a display lie side
    /// by side on it, in the order listed. The instructor station's four screens stand Left,
    /// Center, Right and Rear, each on a display of its own.
    /// </summary>
    public class ScreenConfiguration : ScriptableObject
    {
        public enum ScreenPosition
        {
            Left,
            Eyes,
            Center,
            Right,
            Rear
        }

        [Serializable]
        public class PositionSettings
        {
            public ScreenPosition position;
            public int display;
            public float width;
            public float height;
        }

        public List<PositionSettings> screens;
    }
}
