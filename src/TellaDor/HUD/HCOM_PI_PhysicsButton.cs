/*
 * Clickable physics button. Each pointer click sends a PI_PHYSICS_CHANGE message to the server
 * with the descriptor's activatePhysics value, then raises OnClickPISelectable with the Selectable
 * on the same GameObject.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD {
    public class HCOM_PI_PhysicsButton : AbstractHComponent, IPointerClickHandler {
        #region Public Fields/Properties

        public event Action<Selectable> OnClickPISelectable;

        #endregion
        #region Private Fields/Properties

        [Inject]
        private INetworkMessageService netService;

        private HDES_PI_PhysicsButton piDescriptor;

        #endregion
        #region Public Methods

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            base.InitializeComponent(screen, descriptor);
            piDescriptor = descriptor as HDES_PI_PhysicsButton;
        }

        /// <summary>
        /// The message goes out before listeners run, so a listener sees the click only after the
        /// request is sent. With no subscribers the event is null and is skipped.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) {
            netService.ClientSendMessageToServer(NetMessageType.PI_PHYSICS_CHANGE, new PIPhysicsChangeNetMessage(piDescriptor.activatePhysics, false));
            if (ObjectUtil.IsNotNull(OnClickPISelectable)) {
                OnClickPISelectable.Invoke(GetComponent<Selectable>());
            }
        }

        public override void ShowComponent(object screenData) { }
        #endregion
    }
}
