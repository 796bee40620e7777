using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// One HUD monitor (a screen position of the HUD). The GUI service places it, parents the
    /// screens and popups shown there to it, and sets what its background and logo show.
    /// </summary>
    public class HUDMonitor : MonoBehaviour
    {
        public int Id { get; set; }

        /// <summary>
        /// Place of the monitor in the HUD row, and the offset and extra scale set by the monitor
        /// settings.
        /// </summary>
        [HideInInspector] public Vector3 m_localPosition;
        [HideInInspector] public Vector3 m_offsetPosition;
        [HideInInspector] public Vector3 m_offsetScale;

        [HideInInspector] public Sprite logo;
        [HideInInspector] public BackgroundStates background;
        [HideInInspector] public string backgroundMaterial;

        public void setLogo(Sprite logoTex)
        {
            logo = logoTex;
        }

        public void setBackground(BackgroundStates state)
        {
            background = state;
        }

        /// <summary>
        /// The background material the screen shown asks for (empty for none).
        /// </summary>
        public void ActivateBackgroundLayers(string materialName)
        {
            backgroundMaterial = materialName;
        }
    }
}
