/*
 * Drives the instructor's camera selection panel, where camera buttons come in PI and PO pairs
 * (next student, next instructor, free, driving) next to a clone toggle and an optional minimap
 * toggle. Every camera button raises OnClickPISelectable into one handler. That handler turns the
 * clicked toggle on, mirrors a PI choice onto the matching PO toggle while clone is on, and
 * switches clone off when a PO camera is picked directly. InitializeComponent must run first,
 * since it stores the descriptor every other method reads and sets the starting selection.
 * Handlers are attached on show and on enable and removed on disable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;

namespace TellaDor.HUD {
    public class HCOM_PI_GeneralCamera : InstructorHComponent {
        #region Private Fields
        /// <summary>
        /// Set in InitializeComponent; every handler below dereferences it, so OnEnable does
        /// nothing while it is still null.
        /// </summary>
        private HDES_PI_GeneralCamera generalCameraDescriptor;

        // Minimap
        [InjectOptional]
        protected IMiniMapService _minimapService;
        /// <summary>
        /// Local record of whether the minimap should show; flipped on each minimap toggle change
        /// and replayed once the service becomes ready.
        /// </summary>
        private bool minimapViewable;
        /// <summary>
        /// Cached so OnDisable can remove the same delegate instance AddHandlers added; a fresh
        /// lambda would not match in RemoveListener.
        /// </summary>
        private UnityAction<bool> minimapListener;
        #endregion
        #region Public Methods
        public override void ShowComponent(object screenData) {
            base.ShowComponent(screenData);
            AddHandlers();
        }

        /// <summary>
        /// Subscribes the single click handler to each camera button. The next-instructor buttons
        /// are optional and skipped when absent; the other buttons are assumed present.
        /// </summary>
        private void AddHandlers() {
            generalCameraDescriptor.NextStudentCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            generalCameraDescriptor.NextStudentCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            if (ObjectUtil.IsNotNull(generalCameraDescriptor.NextInstructorCameraPISelectable)) {
                generalCameraDescriptor.NextInstructorCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            }

            if (ObjectUtil.IsNotNull(generalCameraDescriptor.NextInstructorCameraPOSelectable)) {
                generalCameraDescriptor.NextInstructorCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;

            }

            generalCameraDescriptor.FreeCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            generalCameraDescriptor.FreeCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            generalCameraDescriptor.DrivingCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            generalCameraDescriptor.DrivingCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            generalCameraDescriptor.CloneCameraSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable += OnClickPISelectable;
            // The cast yields null when the minimap selectable is missing or not a Toggle, and
            // Unity's object-to-bool conversion then skips the block.
            if (generalCameraDescriptor.MinimapSelectable as Toggle) {
                if (minimapListener == null) {
                    minimapListener = (a) => { ShowMiniMap(); };
                }
                (generalCameraDescriptor.MinimapSelectable as Toggle).onValueChanged.AddListener(minimapListener);
            }
        }

        private void OnClickPISelectable(Selectable obj) {
            if (obj != null) {
                // When clone is clicked, its visual is set from its own toggle. The current PI
                // choice is then copied onto the matching PO toggle, checking free, next
                // instructor (when present), next student and driving in that order, so the first
                // PI toggle found on wins. For example, with free PI off and driving PI on,
                // driving PO is switched on.
                if (obj == generalCameraDescriptor.CloneCameraSelectable) {
                    if (obj.GetComponent<Toggle>().isOn) {
                        ToggleVisualActivation(generalCameraDescriptor.CloneCameraSelectable, true);
                    } else {
                        ToggleVisualActivation(generalCameraDescriptor.CloneCameraSelectable, false);
                    }
                    if (generalCameraDescriptor.FreeCameraPISelectable.GetComponent<Toggle>().isOn) {
                        generalCameraDescriptor.FreeCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                    } else if (ObjectUtil.IsNotNull(generalCameraDescriptor.NextInstructorCameraPISelectable) && generalCameraDescriptor.NextInstructorCameraPISelectable.GetComponent<Toggle>().isOn) {
                        generalCameraDescriptor.NextInstructorCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                    } else if (generalCameraDescriptor.NextStudentCameraPISelectable.GetComponent<Toggle>().isOn) {
                        generalCameraDescriptor.NextStudentCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                    } else if (generalCameraDescriptor.DrivingCameraPISelectable.GetComponent<Toggle>().isOn) {
                        generalCameraDescriptor.DrivingCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                    }
                } else {
                    // For any other button, its own toggle (when it has one) is forced on, so
                    // clicking an already selected camera leaves it selected.
                    if (ObjectUtil.IsNotNull(obj.GetComponent<Toggle>())) {
                        obj.GetComponent<Toggle>().isOn = true;
                    }
                    // A PI button was clicked: with clone on, the PO toggle of the same camera
                    // kind is switched on too, e.g. free PI makes free PO on.
                    if (obj != generalCameraDescriptor.NextInstructorCameraPOSelectable && obj != generalCameraDescriptor.NextStudentCameraPOSelectable && obj != generalCameraDescriptor.FreeCameraPOSelectable && obj != generalCameraDescriptor.DrivingCameraPOSelectable) {
                        if (generalCameraDescriptor.CloneCameraSelectable.GetComponent<Toggle>().isOn) {
                            if (obj == generalCameraDescriptor.FreeCameraPISelectable) {
                                generalCameraDescriptor.FreeCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                            } else if (ObjectUtil.IsNotNull(generalCameraDescriptor.NextInstructorCameraPISelectable) && obj == generalCameraDescriptor.NextInstructorCameraPISelectable) {
                                generalCameraDescriptor.NextInstructorCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                            } else if (obj == generalCameraDescriptor.NextStudentCameraPISelectable) {
                                generalCameraDescriptor.NextStudentCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                            } else if (obj == generalCameraDescriptor.DrivingCameraPISelectable) {
                                generalCameraDescriptor.DrivingCameraPOSelectable.GetComponent<Toggle>().isOn = true;
                            }
                        }
                    } else {
                        // A PO button was clicked directly, so clone is switched off and its
                        // visual cleared, leaving the PI and PO selections independent.
                        generalCameraDescriptor.CloneCameraSelectable.GetComponent<Toggle>().isOn = false;
                        ToggleVisualActivation(generalCameraDescriptor.CloneCameraSelectable, false);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the descriptor and sets the starting selection: driving on for both PI and PO,
        /// and clone on. When a minimap toggle and service exist but the service is not ready, it
        /// waits for OnServiceReady to apply the minimap state.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            base.InitializeComponent(screen, descriptor);
            generalCameraDescriptor = (HDES_PI_GeneralCamera)descriptor;
            generalCameraDescriptor.DrivingCameraPISelectable.GetComponent<Toggle>().isOn = true;
            generalCameraDescriptor.DrivingCameraPOSelectable.GetComponent<Toggle>().isOn = true;
            generalCameraDescriptor.CloneCameraSelectable.GetComponent<Toggle>().isOn = true;
            ToggleVisualActivation(generalCameraDescriptor.CloneCameraSelectable, true);

            if (ObjectUtil.IsNotNull(generalCameraDescriptor.MinimapSelectable) && ObjectUtil.IsNotNull(_minimapService) && !_minimapService.IsServiceReady) {
                _minimapService.OnServiceReady += OnMiniMapServiceReady;
            }
        }

        private void OnEnable() {
            // InitializeComponent has not run yet, and both OnDisable and AddHandlers read the
            // descriptor.
            if (generalCameraDescriptor == null) return;
            OnDisable(); // drops handlers still attached (panel set up while inactive), so none is added twice
            AddHandlers();
        }

        /// <summary>
        /// Mirrors AddHandlers one for one. Removing a handler that is not attached does nothing,
        /// which lets OnEnable call this first.
        /// </summary>
        private void OnDisable() {
            generalCameraDescriptor.NextStudentCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;
            generalCameraDescriptor.NextStudentCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;
            if (ObjectUtil.IsNotNull(generalCameraDescriptor.NextInstructorCameraPISelectable)) {
                generalCameraDescriptor.NextInstructorCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;
            }

            if (ObjectUtil.IsNotNull(generalCameraDescriptor.NextInstructorCameraPOSelectable)) {
                generalCameraDescriptor.NextInstructorCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;

            }

            generalCameraDescriptor.FreeCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;
            generalCameraDescriptor.FreeCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;
            generalCameraDescriptor.DrivingCameraPISelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;
            generalCameraDescriptor.DrivingCameraPOSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;
            generalCameraDescriptor.CloneCameraSelectable.GetComponent<HCOM_PI_CameraButton>().OnClickPISelectable -= OnClickPISelectable;
            if ((generalCameraDescriptor.MinimapSelectable as Toggle) && minimapListener != null) {
                (generalCameraDescriptor.MinimapSelectable as Toggle).onValueChanged.RemoveListener(minimapListener);
            }
        }

        /// <summary>
        /// Unsubscribes itself so it runs once, then pushes the minimap only if it was switched on
        /// before the service was ready; a false state is not sent.
        /// </summary>
        private void OnMiniMapServiceReady(IService service) {
            _minimapService.OnServiceReady -= OnMiniMapServiceReady;
            if (minimapViewable) {
                _minimapService.EnableMiniMap(minimapViewable);
            }
        }

        /// <summary>
        /// Flips local state instead of reading the toggle value, so it stays in sync only if every
        /// toggle change reaches here. The service is optional.
        /// </summary>
        private void ShowMiniMap() {
            minimapViewable = !minimapViewable;
            if (ObjectUtil.IsNotNull(_minimapService)) {
                _minimapService.EnableMiniMap(minimapViewable);
            }
        }
        #endregion
    }
}
