/*
 * A HUD button that switches cameras through the camera service when left-clicked. A button whose
 * descriptor marks it as the clone button instead writes its Toggle state to the service's
 * CloneView and mirrors the service's clone changes back onto that Toggle. Injection captures the
 * remote vehicle's GameObject, waiting for the service-ready and remote-vehicle events when
 * needed. The free camera receives that object. Each click raises OnClickPISelectable with the
 * button's Selectable.
 */
using Zenject;
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

using TellaDor.Services;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_PI_CameraButton : AbstractHComponent, IPointerClickHandler
    {
        private HDES_PI_CameraButton _cameraButtonDescriptor;
        private IAWSPIPOCameraService _poCameraService;

        private IVehicleService _vehicleService;
        /// <summary>
        /// Stays null until the remote vehicle is captured, so a free-camera click before then
        /// passes null.
        /// </summary>
        private GameObject remoteVehicle;

        private readonly string logTag = "HCOM_PI_CameraButton";

        /// <summary>
        /// Also rerun from HandleOnServiceReady, so each waiting path unsubscribes in its handler
        /// before anything can be added twice.
        /// </summary>
        [Inject]
        private void ResolveDependencies(IAWSPIPOCameraService cameraService, IVehicleService vehicleService)
        {
            _poCameraService = cameraService;

            _vehicleService = vehicleService;
            // Captures the remote vehicle immediately or when OnRemoteVehicle fires; a service not
            // ready yet is asked again once it is (HandleOnServiceReady).
            if (_vehicleService.IsServiceReady)
            {
                if (_vehicleService.RemoteMotorVehicle != null)
                {
                    HandleOnRemoteVehicle();
                }
                else 
                {
                    _vehicleService.OnRemoteVehicle += HandleOnRemoteVehicle;
                }
            }
            else
            {
                // The handler removes itself, then reruns this method to take the ready-service
                // branch.
                _vehicleService.OnServiceReady += this.HandleOnServiceReady;
            }
        }

        void HandleOnCloneViewChanged(bool cloneValue)
        {
            // Setting isOn from code raises no pointer click, so OnPointerClick does not write
            // this value back to the service.
            GetComponent<Toggle>().isOn = cloneValue;
            logger.Log(logTag, string.Format("HandleOnCloneViewChanged Clone [{0}]", GetComponent<Toggle>().isOn));
        }

        /// <summary>
        /// Only clone buttons subscribe, and OnDestroy unsubscribes under the same condition.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _cameraButtonDescriptor = descriptor as HDES_PI_CameraButton;
            if(_cameraButtonDescriptor.IsCloneButton)
            {
                _poCameraService.OnCloneViewChanged += this.HandleOnCloneViewChanged;
            }
        }

        public override void ShowComponent(object screenData)
        {
            
        }

        private void HandleOnServiceReady(IService service)
        {
            _vehicleService.OnServiceReady -= this.HandleOnServiceReady;
            ResolveDependencies(_poCameraService, _vehicleService);
        }

        private void HandleOnRemoteVehicle()
        {
            _vehicleService.OnRemoteVehicle -= HandleOnRemoteVehicle;
            remoteVehicle = _vehicleService.RemoteMotorVehicle.Transform.gameObject;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Right and middle clicks do nothing and raise no event.
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (_cameraButtonDescriptor.IsCloneButton)
            {
                logger.Log(logTag, string.Format("OnClick Clone [{0}]", GetComponent<Toggle>().isOn));
                _poCameraService.CloneView = GetComponent<Toggle>().isOn;
            }
            else
            {
                logger.Log(logTag, string.Format("OnClick [{0}] on [{1}]", _cameraButtonDescriptor.CameraButtonType, _cameraButtonDescriptor.ApplyOnCamera));

                //previously selected PO_CAMERA
                if (_cameraButtonDescriptor.ApplyOnCamera == APPLY_ON_CAMERA.PO_CAMERA)
                {
                    // A PO-camera button switches clone view off, so the line below applies it to
                    // its own camera only. For example, with clone on, a PO button applies to
                    // PO_CAMERA, while any other button applies to BOTH.
                    _poCameraService.CloneView = false;
                }

                // While clone view stays on, every button applies to both cameras, whatever camera
                // it is configured for.
                APPLY_ON_CAMERA cameraToApply = _poCameraService.CloneView ? APPLY_ON_CAMERA.BOTH : _cameraButtonDescriptor.ApplyOnCamera;
                // Camera types outside these three cases do nothing, but the click event below is
                // still raised.
                switch (_cameraButtonDescriptor.CameraButtonType)
                {
                    case CAMERA_TYPES.FREE_CAMERA:
                        _poCameraService.ActivateFreeCamera(cameraToApply, remoteVehicle);
                        break;
                    case CAMERA_TYPES.DRIVING_CAMERA:
                        if (_cameraButtonDescriptor.ShowStudentCamera)
                        {
                            _poCameraService.ChangeToRemoteDrivingCamera(cameraToApply);
                        }
                        else
                        {
                            _poCameraService.ChangeToLocalDrivingCamera(cameraToApply);
                        }
                        break;
                    case CAMERA_TYPES.EXTERNAL_CAMERA:
                        if (_cameraButtonDescriptor.ShowStudentCamera)
                        {
                            _poCameraService.NextRemoteExternalCamera(cameraToApply);
                        }
                        else
                        {
                            _poCameraService.NextLocalExternalCamera(cameraToApply);
                        }
                        break;
                    default:
                        break;
                }
            }
            //Generate the event given a button click
            if (OnClickPISelectable != null)
            {
                OnClickPISelectable(base.GetComponent<Selectable>());
            }
        }

        public event Action<Selectable> OnClickPISelectable;

        void OnDestroy()
        {
            // Uses the same check as InitializeComponent, so only subscribed buttons unsubscribe.
            if(_cameraButtonDescriptor.IsCloneButton)
            {
                _poCameraService.OnCloneViewChanged -= this.HandleOnCloneViewChanged;
            }
        }
    }
}
