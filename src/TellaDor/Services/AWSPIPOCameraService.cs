/*
 * Drives two logic cameras as one service: the PI camera, which is the base class's main camera,
 * and the PO camera. InitializeInScene applies the scenery's camera settings, builds the external
 * and driving cameras, turns cloned view on and subscribes to the cab's camera buttons.
 * FinalizeInScene removes those subscriptions. Each view change asks the pivot handler for the
 * next pivots, resets the render mode of the chosen cameras, then attaches each camera to its
 * pivot and announces the change. The target (PI, PO or BOTH) is carried through every step and
 * tested with ApplyOnContains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using Zenject;
using VehicleFactory;
using VehicleDynamics;

using TellaDor.Services.EnvironmentService;
using TellaDor.Services.VR;
namespace TellaDor.Services
{
	public class AWSPIPOCameraService : AWSCameraService, IAWSPIPOCameraService
	{
		private const string logTag = "AWSPIPOCameraService";

		public override string ServiceName { get { return "TellaDor.Services.IAWSPIPOCameraService"; } }

        public event CloneViewChanged OnCloneViewChanged;

        protected LogicCamera poCamera;
        protected GameObject freeCameraTarget;

        public Transform PICamera { get { return mainCamera.transform; } }
        public ILogicCamera PILogicCamera { get { return MainLogicCamera; } }
        public Transform POCamera { get { return poCamera.transform; } }
        public ILogicCamera POLogicCamera { get { return poCamera; } }
        private bool _cloneView = false;
        /// <summary>
        /// Setting CloneView raises OnCloneViewChanged even when the value does not change. While
        /// it is true, the cab buttons act on both cameras.
        /// </summary>
        public bool CloneView { 
			get{ return _cloneView; }
			set{ 
				_cloneView = value;
				if (OnCloneViewChanged != null)
					OnCloneViewChanged(_cloneView);
				}
		}

		/// <summary>
		/// Handlers are stored on the base class's event, so pivot notifications raised there reach
		/// subscribers attached through this type.
		/// </summary>
		public override event CameraPivotChanged OnCameraPivotChanged
		{
			add{ base.OnCameraPivotChanged += value; }
			remove{ base.OnCameraPivotChanged -= value; }
		}

		/// <summary>
		/// These field-like overrides keep their own handler lists, separate from the base class's,
		/// and this class raises them itself.
		/// </summary>
		public override event LogicCameraCreated OnCameraCreated;

		public override event ServiceReady OnServiceReady;

		public override event ServiceInitializationFailed OnServiceFailed;

		[Inject]
		public void ResolveDependencies(IInputService inputService,
		                                [InjectOptional] IVehicleFactoryService vehicleFactoryService, [InjectOptional] IVehicleService vehicleService, 
		                                TellaDor.Configuration.IConfiguration configuration, IAWSCameraSystem cameraSystem,
		                                PivotHandler pivotHandler, IEnvironmentService environmentService,
                                        LogicCameraSetting[] drivingCameraSettings, AbstractCameraBehaviourData[] cameraBehaviourData,
		                                List<ICameraEffectHandler> cameraEffectHandlers,
                                        INetworkMessageService networkService, [InjectOptional] DebugPIButtons debugpibuttons, ISceneryService sceneryService,
                                        IGlobalVRService globalVrService)
		{
			// The base receives every dependency except the optional debug buttons. When those are
			// present, they are given this service.
			base.ResolveDependencies(inputService, vehicleFactoryService, vehicleService, configuration, cameraSystem, pivotHandler, environmentService,
			                         drivingCameraSettings, cameraBehaviourData, cameraEffectHandlers, networkService, sceneryService, globalVrService);
            if (debugpibuttons != null)
            {
                debugpibuttons.POCameraService = this;
            }
        }
        protected override void HandleOnModifierDisabled(IModifierEnvironment environmentModifier)
        {
            DisableModifier(environmentModifier, mainCamera);
            DisableModifier(environmentModifier, poCamera);
        }

        protected override void HandlerOnModifierEnabled(IModifierEnvironment environmentModifier)
        {
            EnableModifier(environmentModifier, mainCamera);
            EnableModifier(environmentModifier, poCamera);
        }
        public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
		{	
			// When CheckInstance reports a second instance, the failure event is raised and setup
			// stops before any camera is made.
			if(CheckInstance())
			{
				if(OnServiceFailed != null) OnServiceFailed(this, SERVICES_INIT_ERRORS.INITIALIZATION_ISSUE, SERVICE_ERROR_LEVEL.PROCESS_ERROR, string.Format("Service {0} has been instanced twice", ServiceName));
				return;
			}
			NetInitialize ();
			// Scenery settings, when given, replace the stored PI and PO external settings. This
			// must happen before CreateCameras reads those settings.
			if (cameraSceneryData.PICameraSetting != null)
            	settingsByType[LOGIC_CAMERAS.PI_EXTERNAL] = cameraSceneryData.PICameraSetting;
			if (cameraSceneryData.POCameraSetting != null)
                settingsByType[LOGIC_CAMERAS.PO_EXTERNAL] = cameraSceneryData.POCameraSetting;

			CreateCameras();

            // Cloned view starts on, so both cameras move together until something sets it to
            // false.
            CloneView = true;

            // Both subscriptions are removed in FinalizeInScene with the same handler and action
            // pairs.
            _inputService.SubscribeButtonPressed(OnDrivingCameraButton, RewiredActions.Camera_Driving);
            _inputService.SubscribeButtonPressed(OnExternalCameraButton, RewiredActions.Camera_External);
        }

        public override void FinalizeInScene()
        {
            base.FinalizeInScene();
            _inputService.UnsubscribeButtonPressed(OnDrivingCameraButton, RewiredActions.Camera_Driving);
            _inputService.UnsubscribeButtonPressed(OnExternalCameraButton, RewiredActions.Camera_External);
        }

        /// <summary>
        /// The cab's camera buttons: the driving view, or the next external view, on the PI camera
        /// or on both while the view is cloned (as the PI's camera buttons choose).
        /// </summary>
        private void OnDrivingCameraButton(InputEventData inputEventData)
        {
            ChangeToLocalDrivingCamera(CloneView ? APPLY_ON_CAMERA.BOTH : APPLY_ON_CAMERA.PI_CAMERA);
        }

        private void OnExternalCameraButton(InputEventData inputEventData)
        {
            NextLocalExternalCamera(CloneView ? APPLY_ON_CAMERA.BOTH : APPLY_ON_CAMERA.PI_CAMERA);
        }
        /// <summary>
        /// Readiness is raised only through the coroutine, once the external cameras are
        /// registered (at once when they already are).
        /// </summary>
        public void CreateCameras()
        {
            CreateExternalCameras();
            CreateDrivingCamera();
            StartCoroutine(WaitForRegisteredCameras());
        }

        IEnumerator WaitForRegisteredCameras()
        {
            yield return new WaitUntil(() => externalCamerasRegistered);
            // IsServiceReady is set before OnServiceReady fires, so handlers already see the
            // service as ready.
            IsServiceReady = true;
            if (OnServiceReady != null)
                OnServiceReady(this);
        }

        public virtual void CreateDrivingCamera()
		{
            // Both driving cameras are built from the external settings, so settingsByType must
            // already hold entries for PI_EXTERNAL and PO_EXTERNAL.
            mainCamera = _cameraSystem.CreateCamera(settingsByType[LOGIC_CAMERAS.PI_EXTERNAL]);
            poCamera = _cameraSystem.CreateCamera(settingsByType[LOGIC_CAMERAS.PO_EXTERNAL]);

            // Both cameras start by smooth-following the main vehicle's model with no pivot, and
            // OnCameraCreated fires only after both are set up.
            ChangeBehaviour(CAMERA_BEHAVIOUR.SMOOTH_FOLLOW, _vehicleService.MainVehicle.Model3D, null);
            ChangeBehaviour(poCamera, CAMERA_BEHAVIOUR.SMOOTH_FOLLOW, _vehicleService.MainVehicle.Model3D, null);

            if (OnCameraCreated != null)
                OnCameraCreated();
        }

        /// <summary>
        /// The local and remote external switches differ only in the pivot source. Both parent each
        /// camera to its new pivot.
        /// </summary>
        public void NextLocalExternalCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            List<Pivot> pivots;
            _pivotHandler.NextPivot(PIVOT_SOURCE.LOCAL, PIVOT_TYPE.EXTERNAL, applyOnCamera, out pivots);
            SetExternalCameraRenderMode(applyOnCamera);
            SetExternalCameraBehaviour(pivots, CAMERA_BEHAVIOUR.PARENT);
        }
        
        public void NextRemoteExternalCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            List<Pivot> pivots;
            _pivotHandler.NextPivot(PIVOT_SOURCE.REMOTE, PIVOT_TYPE.EXTERNAL, applyOnCamera, out pivots);
            SetExternalCameraRenderMode(applyOnCamera);
            SetExternalCameraBehaviour(pivots, CAMERA_BEHAVIOUR.PARENT);
        }
        
        /// <summary>
        /// The remote driving view takes the same path as the external switches: the camera parents
        /// to the pivot and the change is announced as EXTERNAL.
        /// </summary>
        public void ChangeToRemoteDrivingCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            List<Pivot> pivots;
            _pivotHandler.NextPivot(PIVOT_SOURCE.REMOTE, PIVOT_TYPE.DRIVING, applyOnCamera, out pivots);
            SetExternalCameraRenderMode(applyOnCamera);
            SetExternalCameraBehaviour(pivots, CAMERA_BEHAVIOUR.PARENT);
        }
        
        public virtual void ChangeToLocalDrivingCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            List<Pivot> pivots;
            // The code pairs pivots[0] with the PI camera and pivots[1] with the PO camera. Each
            // entry is read only when applyOnCamera selects that camera.
            _pivotHandler.NextPivot(PIVOT_SOURCE.LOCAL, PIVOT_TYPE.DRIVING, applyOnCamera, out pivots);
            SetExternalCameraRenderMode(applyOnCamera);

            // The local driving view follows the driver's pivot (the model, for a vehicle without
            // one) instead of parenting to it.
            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PI_CAMERA))
            {
                ChangeBehaviour(mainCamera, CAMERA_BEHAVIOUR.SMOOTH_FOLLOW, DrivingTarget(pivots[0]), pivots[0]);
                NotifyPivotChanged(mainCamera, pivots[0], PIVOT_TYPE.DRIVING);
            }

            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PO_CAMERA))
            {
                ChangeBehaviour(poCamera, CAMERA_BEHAVIOUR.SMOOTH_FOLLOW, DrivingTarget(pivots[1]), pivots[1]);
                NotifyPivotChanged(poCamera, pivots[1], PIVOT_TYPE.DRIVING);
            }
        }

        private GameObject DrivingTarget(Pivot pivot)
        {
            // The pivot's own object is the target when there is one; otherwise the main vehicle's
            // model is used.
            return pivot != null ? pivot.gameObject : _vehicleService.MainVehicle.Model3D;
        }
        
        /// <summary>
        /// A null target keeps the last free-camera target. Free-camera input is set on both
        /// cameras on every call, so a camera left out loses it. For example, PI_CAMERA turns free
        /// input on for PI and off for PO.
        /// </summary>
        public void ActivateFreeCamera(APPLY_ON_CAMERA applyOnCamera, GameObject target)
        {
            SetExternalCameraRenderMode(applyOnCamera);
            if (target != null) freeCameraTarget = target;
            
            mainCamera.EnableFreeCameraInputEvents = ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PI_CAMERA);
            poCamera.EnableFreeCameraInputEvents = ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PO_CAMERA);

            if (mainCamera.EnableFreeCameraInputEvents)
            {
                ChangeBehaviour(mainCamera, CAMERA_BEHAVIOUR.FREE, freeCameraTarget, null);
                // The announced pivot is null, which CameraPivotListener turns into an empty
                // label.
                NotifyPivotChanged(mainCamera,null, PIVOT_TYPE.EXTERNAL);
            }

            if (poCamera.EnableFreeCameraInputEvents)
            {
                ChangeBehaviour(poCamera, CAMERA_BEHAVIOUR.FREE, freeCameraTarget, null);
                NotifyPivotChanged(poCamera, null, PIVOT_TYPE.EXTERNAL);
            }
        }

        /// <summary>
        /// A null entry leaves that camera's behaviour as it is and sends no notification for it.
        /// The list must hold at least two entries.
        /// </summary>
        void SetExternalCameraBehaviour(List<Pivot> pivots, CAMERA_BEHAVIOUR behaviour)
        {
            if (pivots[0] != null)
            {
                ChangeBehaviour(mainCamera, behaviour, pivots[0].gameObject, pivots[0]);
                NotifyPivotChanged(mainCamera, pivots[0], PIVOT_TYPE.EXTERNAL);
            }

            if (pivots[1] != null)
            {
                ChangeBehaviour(poCamera, behaviour, pivots[1].gameObject, pivots[1]);
                NotifyPivotChanged(poCamera, pivots[1], PIVOT_TYPE.EXTERNAL);
            }
        }

        /// <summary>
        /// Each chosen camera is set back to its external render settings, and this also applies to
        /// driving and free views.
        /// </summary>
        protected void SetExternalCameraRenderMode(APPLY_ON_CAMERA applyOnCamera)
        {
            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PI_CAMERA))
            {
                _cameraSystem.ChangeRenderMode(mainCamera, settingsByType[LOGIC_CAMERAS.PI_EXTERNAL]);
            }

            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PO_CAMERA))
            {
                _cameraSystem.ChangeRenderMode(poCamera, settingsByType[LOGIC_CAMERAS.PO_EXTERNAL]);
            }
        }

        /// <summary>
        /// Returns true when val names the camera or is BOTH. For example, (BOTH, PI_CAMERA) gives
        /// true and (PO_CAMERA, PI_CAMERA) gives false.
        /// </summary>
        protected bool ApplyOnContains(APPLY_ON_CAMERA val, APPLY_ON_CAMERA contains){
            return val == contains || val == APPLY_ON_CAMERA.BOTH;
        }
        public override void EnableCameras(bool enable)
        {
            base.EnableCameras(enable);
            // After the base call, the PO camera's instanced cameras receive the same switch.
            poCamera.EnableInstancedCameras(enable);
        }

        public override void EnableCamerasWithLayer(bool enable, string layer)
        {
            base.EnableCamerasWithLayer(enable, layer);
            poCamera.EnableInstancedCamerasWithLayer(enable,layer);
        }

        /// <summary>
        /// Only network finalization runs here. Any exception is logged with its message and not
        /// rethrown.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                NetFinalize();
                logger.Log(logTag, "Camera Service Disposed");
            }
            catch (System.Exception e)
            {
                logger.LogError(logTag, string.Format("Failed disposing camera service. Exception[{0}]", e.Message));
            }
        }
    }
}
