/*
 * Serializable bag of strings with no logic; Atlas must be the exact atlas name, as its comment
 * says.
 */
using System;
using UnityEngine;

using UnityEngine.UI;


namespace TellaDor.HUD
{
    [Serializable]
    public class ButtonDescriptionInfo
    {
        public string Title;
        public string Description;
        public string Atlas;//nombre exacto del atlas
        public string Icon;
        public string MiniIcon;
        public string HeadBackground;
        public string TitleSeparator;
        public string FootBackground;
    }

}
