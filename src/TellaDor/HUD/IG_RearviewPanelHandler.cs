using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Panel of the canvas shown inside a rear-view mirror; the mirror tells it which side it is on.
    /// </summary>
    public class IG_RearviewPanelHandler : MonoBehaviour
    {
        public bool isRightRearview;
    }
}
