/*
 * Sends a PI_EVENT carrying the descriptor's actionId to the server, and raises OnClickPIButton
 * with this object's Selectable. With a positive pressedTime, a click sends at once and schedules
 * a second send after that many seconds; another click before then sends immediately and cancels
 * the pending one.
 */
using System;
using TellaDor.Services.Network.Messages;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;


namespace TellaDor.HUD
{
    public class HCOM_PI_Value : AbstractHComponent, IPointerClickHandler
    {
        [Zenject.Inject] private INetworkMessageService netService;

        private HDES_PI_Value piDescriptor;

        public event Action<UnityEngine.UI.Selectable> OnClickPIButton;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            piDescriptor = descriptor as HDES_PI_Value;
        }


        /// <summary>
        /// True while a delayed send is pending. Cleared by SendNetMessage and
        /// CancelScheduledMessage.
        /// </summary>
        private bool scheduledMessage = false;

        /// <summary>
        /// Example with pressedTime 2: a click at 0 s sends and schedules a send for 2 s, and a
        /// click at 1 s sends again and cancels it. With pressedTime 0 or less, each click sends
        /// once.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (this.scheduledMessage)
            {
                SendNetMessage();

                // The press was cancelled after the start press, cancel the schedluled  
                CancelScheduledMessage();
            }
            else
            {
                SendNetMessage();
                if (piDescriptor.pressedTime > 0)
                {
                    // Invoke uses the method name as a string, so the name must stay
                    // "SendNetMessage".
                    this.Invoke("SendNetMessage", piDescriptor.pressedTime);
                    this.scheduledMessage = true;
                }
            }
        }


        public void CancelScheduledMessage()
        {
            this.CancelInvoke("SendNetMessage");
            this.scheduledMessage = false;
        }


        /// <summary>
        /// Listeners are notified before the server message is sent.
        /// </summary>
        private void SendNetMessage()
        {
            if (OnClickPIButton != null)
                OnClickPIButton.Invoke(GetComponent<UnityEngine.UI.Selectable>());
            netService.ClientSendMessageToServer(NetMessageType.PI_EVENT, new PIEventNetMessage(piDescriptor.actionId));
            this.scheduledMessage = false;
        }

        public override void ShowComponent(object screenData)
        {
        }
    }
}
