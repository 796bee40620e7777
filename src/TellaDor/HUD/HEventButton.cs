/*
 * Widget that raises OnClickButton on each pointer click and logs the click; it has no data to
 * apply or refresh.
 */
using TellaDor.Configuration;
using UnityEngine.EventSystems;
using Zenject;

namespace TellaDor.HUD
{
    public class HEventButton : HWidget, IPointerClickHandler
    {
        public event System.Action OnClickButton;

        public override void ApplyData(object data)
        {
            
        }

        public override void RefreshData(object data)
        {
            
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The check skips the call when nothing is subscribed, because the event is null then.
            if (OnClickButton != null)
            {
                OnClickButton();
            }
            UnityEngine.Debug.Log("Click HEventButton");
        }
    }
}
