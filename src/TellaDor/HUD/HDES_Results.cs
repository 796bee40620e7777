/*
 * Holds a two-level results menu, where each level has its own layout grid and root object, plus
 * accept and back controls.
 */
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;
namespace TellaDor.HUD
{
    public class HDES_Results : AbstractHComponentDescriptor
    {
        public Text Tittle;
        public Text AuxTittle;

        public VerticalLayoutGroup GridLevel1;
        public VerticalLayoutGroup GridLevel2;

        public GameObject MenuLevel1;
        public GameObject MenuLevel2;

        public Selectable AcceptButton;
        public Selectable BackButton;

        /// <summary>
        /// Time is shown as a bar plus four digit Images: tens and units of minutes, and tens and
        /// units of seconds.
        /// </summary>
        public Image TimeBar;
        public Image TenMinute;
        public Image UnitMinute;
        public Image TenSecond;
        public Image UnitSecond;
    }
}
