using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// The panel shown inside a rear-view mirror's image: the first child of the mirror's
    /// world-space canvas. The mirror tells it which side it hangs on (a left mirror's panel is
    /// turned round to face its camera).
    /// </summary>
    public class IG_RearviewPanelHandler : MonoBehaviour
    {
        public bool isRightRearview;
    }
}
