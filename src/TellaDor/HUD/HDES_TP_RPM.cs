using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
namespace TellaDor.HUD
{
    /// <summary>
    /// Needle plus segmented RPM bar; startNumberRPMAnimation is set in the inspector.
    /// </summary>
    public class HDES_TP_RPM : AbstractHComponentDescriptor
    {
        public Needle RPMNeedle;
        public Image[] RPMBar;
        public int startNumberRPMAnimation;
    }
}
