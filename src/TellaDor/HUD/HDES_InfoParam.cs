/*
 * Shows one parameter with a title, an icon and a value Text that stays private.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD{
    public class HDES_InfoParam : MonoBehaviour {

        [SerializeField]
        private Text m_value;

        public Text m_Title;
        public Image m_Icon;
        public void SetParamValue(string valuestr)
        {
            // Skips the write when no value Text is assigned.
            if (m_value != null)
            {
                m_value.text = valuestr;
            }
        }
    }
}
