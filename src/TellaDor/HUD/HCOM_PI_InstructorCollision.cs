/*
 * Handles the two-way collision setting on the instructor panel. The enable and disable buttons
 * each send their own physics change request when clicked, and this component keeps their toggles
 * in step. It records the last clicked button and, when the network reports a NETPHYSICS error,
 * turns the other button's toggle back on. Showing the panel starts with the disable toggle on.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD {
    public class HCOM_PI_InstructorCollision : InstructorHComponent {

        #region Private Fields

        [Inject]
        private INetworkMessageService networkMessageService;

        private HDES_PI_InstructorCollision instCollisionDescriptor;

        /// <summary>
        /// Last button clicked; null until the first click, which keeps OnNetError from acting
        /// before any request has been made.
        /// </summary>
        private Selectable currentSelectable;

        #endregion
        #region Public Methods
        public override void ShowComponent(object screenData) {
            base.ShowComponent(screenData);
            AddHandlers();

            instCollisionDescriptor.DisableButton.GetComponent<Toggle>().isOn = true;
        }

        private void AddHandlers() {
            instCollisionDescriptor.EnableButton.GetComponent<HCOM_PI_PhysicsButton>().OnClickPISelectable += OnClickPISelectable;
            instCollisionDescriptor.DisableButton.GetComponent<HCOM_PI_PhysicsButton>().OnClickPISelectable += OnClickPISelectable;
            networkMessageService.onNetError += OnNetError;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            base.InitializeComponent(screen, descriptor);

            instCollisionDescriptor = (HDES_PI_InstructorCollision)descriptor;
        }

        private void OnEnable() {
            if (instCollisionDescriptor == null) return;
            OnDisable(); // drops handlers still attached (panel set up while inactive), so none is added twice
            AddHandlers();
        }

        private void OnDisable() {
            instCollisionDescriptor.EnableButton.GetComponent<HCOM_PI_PhysicsButton>().OnClickPISelectable -= OnClickPISelectable;
            instCollisionDescriptor.DisableButton.GetComponent<HCOM_PI_PhysicsButton>().OnClickPISelectable -= OnClickPISelectable;

            if (ObjectUtil.IsNotNull(networkMessageService)) {
                networkMessageService.onNetError -= OnNetError;
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Errors of other kinds are ignored.
        /// </summary>
        private void OnNetError(NetError obj) {
            if (obj == NetError.NETPHYSICS && ObjectUtil.IsNotNull(currentSelectable)) {
                RestorePreviousState();
            }
        }

        /// <summary>
        /// Flips to the opposite of the recorded click: a failed enable turns disable back on, and
        /// any other recorded button turns enable on. currentSelectable itself is left unchanged.
        /// </summary>
        private void RestorePreviousState() {
            if (currentSelectable == instCollisionDescriptor.EnableButton) {
                instCollisionDescriptor.DisableButton.GetComponent<Toggle>().isOn = true;
            }
            else {
                instCollisionDescriptor.EnableButton.GetComponent<Toggle>().isOn = true;
            }
        }

        /// <summary>
        /// Runs after the button has already sent its request, so currentSelectable names the state
        /// that was asked for.
        /// </summary>
        private void OnClickPISelectable(Selectable obj) {
            if (obj != null) {
                currentSelectable = obj;
                if (obj.GetComponent<Toggle>()) {
                    obj.GetComponent<Toggle>().isOn = true;
                }
            }
        }
        #endregion
    }
}
