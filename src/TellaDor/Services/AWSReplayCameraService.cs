/*
 * Runs the two-camera service during replay, where the driving cameras can be created only once
 * the replay's objects exist. Dependency resolution subscribes to spawn events and to the replay
 * service's readiness. A spawned object either sets the descriptor flag and the free-camera
 * target, or contributes its pivots. InitializeInScene applies the scenery settings, turns cloned
 * view on and starts a coroutine that polls the ready flags, then creates the driving cameras and
 * raises creation and readiness. This path creates no external cameras and subscribes to no input
 * buttons.
 */
using TellaDor.Services.AWSCamera;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using VehicleFactory;
using VehicleDynamics;

using TellaDor.Services.VR;
namespace TellaDor.Services
{
	public class AWSReplayCameraService : AWSPIPOCameraService, IAWSPIPOCameraService
    {
		private const string logTag = "AWSReplayCameraService";

		private ISpawnService _spawnService;
        public override string ServiceName { get { return "TellaDor.Services.AWSReplayCameraService"; } }
        public override event CameraPivotChanged OnCameraPivotChanged
        {
            add { base.OnCameraPivotChanged += value; }
            remove { base.OnCameraPivotChanged -= value; }
        }

        public override event LogicCameraCreated OnCameraCreated;

		public override event ServiceReady OnServiceReady;

		public override event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Set by the spawn and replay-service handlers and polled by WaitForCamera.
        /// </summary>
        private bool descriptorReady = false;
        private bool replayReady = false;

		[Inject]
		public void ResolveDependencies(IInputService inputService,
		                                [InjectOptional] IVehicleFactoryService vehicleFactoryService, [InjectOptional] IVehicleService vehicleService,
		                                TellaDor.Configuration.IConfiguration configuration, IAWSCameraSystem cameraSystem,
		                                PivotHandler pivotHandler, IEnvironmentService environmentService,
                                        LogicCameraSetting[] drivingCameraSettings, AbstractCameraBehaviourData[] cameraBehaviourData,
		                                List<ICameraEffectHandler> cameraEffectHandlers,
                                        INetworkMessageService networkService, [InjectOptional] DebugPIButtons debugpibuttons,
                                        ISpawnService spawnService, ISceneReplayService sceneReplayService, ISceneryService sceneryService,
                                        IGlobalVRService globalVrService)
		{
			base.ResolveDependencies(inputService, vehicleFactoryService, vehicleService, configuration, cameraSystem, pivotHandler, environmentService,
			                         drivingCameraSettings, cameraBehaviourData, cameraEffectHandlers, networkService, sceneryService, globalVrService);
            if (debugpibuttons != null)
            {
                debugpibuttons.POCameraService = this;
            }
            _spawnService = spawnService;
			// Both subscriptions are made at injection time, before InitializeInScene, so spawns
			// that happen early are still handled.
			_spawnService.OnReplaySpawn += HandleOnReplaySpawn;
            sceneReplayService.OnServiceReady += HandleOnServiceReady;
        }

        private void HandleOnServiceReady(IService service)
        {
            // The handler removes itself from the sender, so replayReady is set by the first
            // readiness signal only.
            service.OnServiceReady -= HandleOnServiceReady;
            replayReady = true;
        }

        public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
		{	
			// A second instance raises the failure event, and no settings or coroutine are set up.
			if(CheckInstance())
			{
				if(OnServiceFailed != null) OnServiceFailed(this, SERVICES_INIT_ERRORS.INITIALIZATION_ISSUE, SERVICE_ERROR_LEVEL.PROCESS_ERROR, string.Format("Service {0} has been instanced twice", ServiceName));
				return;
			}
			if (cameraSceneryData.PICameraSetting != null)
            	settingsByType[LOGIC_CAMERAS.PI_EXTERNAL] = cameraSceneryData.PICameraSetting; 
			if (cameraSceneryData.POCameraSetting != null)
                settingsByType[LOGIC_CAMERAS.PO_EXTERNAL] = cameraSceneryData.POCameraSetting;

			CloneView = true;

            StartCoroutine(WaitForCamera());			
		}

        private IEnumerator WaitForCamera()
        {
            while (!descriptorReady && !replayReady)
            {
                // The flags are polled every half second rather than every frame.
                yield return new WaitForSeconds(0.5f);
            }
            // This override of CreateDrivingCamera raises no OnCameraCreated, so it is raised
            // here, before readiness is announced.
            CreateDrivingCamera();
            if (OnCameraCreated != null)
                OnCameraCreated();
            IsServiceReady = true;
            if (OnServiceReady != null)
                OnServiceReady(this);
        }
         
        public override void CreateDrivingCamera()
        {

            // Replay uses the DRIVING_REPLAY settings, so settingsByType must hold those two
            // entries.
            mainCamera = _cameraSystem.CreateCamera(settingsByType[LOGIC_CAMERAS.PI_DRIVING_REPLAY]);
            poCamera = _cameraSystem.CreateCamera(settingsByType[LOGIC_CAMERAS.PO_DRIVING_REPLAY]);

            // Both cameras parent to the same next driving pivot, so it must not be null.
            Pivot pivot = NextPivot(PIVOT_TYPE.DRIVING);

            ChangeBehaviour(CAMERA_BEHAVIOUR.PARENT, pivot.gameObject, pivot);
            ChangeBehaviour(poCamera, CAMERA_BEHAVIOUR.PARENT, pivot.gameObject, pivot);

            mainCamera.EnableInstancedCameras(true);
            poCamera.EnableInstancedCameras(true);

        }

        void HandleOnReplaySpawn(GameObject obj)
		{
			// An object carrying a pivot descriptor becomes the free-camera target and ends the
			// handling. Other objects are passed to AddPivots only when their children hold two or
			// more Pivot components, so an object with a single pivot is ignored.
			var pivotDescriptor = obj.GetComponent<CameraPivotDescritor>();
			if (pivotDescriptor != null)
			{
                descriptorReady = true;
				freeCameraTarget = pivotDescriptor.gameObject;
				return;
			}

			var pivots = obj.GetComponentsInChildren<Pivot>();
			if (pivots != null && pivots.Length > 1)
			{
				AddPivots(obj);
			}
            
        }

        public override void ChangeToLocalDrivingCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            // One driving pivot serves both cameras.
            var pivot = NextPivot(PIVOT_TYPE.DRIVING);

            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PI_CAMERA))
            {
                // The PI camera is parented to the pivot, the pivot change is recorded and the
                // replay render settings are applied. Its local position is then zeroed so it sits
                // exactly on the pivot.
                ChangeBehaviour(mainCamera, CAMERA_BEHAVIOUR.PARENT, pivot.gameObject, pivot);
                ChangePivot(pivot, PIVOT_TYPE.DRIVING);
                _cameraSystem.ChangeRenderMode(mainCamera, settingsByType[LOGIC_CAMERAS.PI_DRIVING_REPLAY]);
                mainCamera.transform.localPosition = Vector3.zero;
            }

            if (ApplyOnContains(applyOnCamera, APPLY_ON_CAMERA.PO_CAMERA))
            {
				if(CloneView)
				{
					// With cloned view, the PO camera is parented to the PI camera itself and so
					// follows its view. Its local position is not reset, and no pivot change is
					// recorded for it.
					ChangeBehaviour(poCamera, CAMERA_BEHAVIOUR.PARENT, mainCamera.gameObject, pivot);
					
					_cameraSystem.ChangeRenderMode(poCamera, settingsByType[LOGIC_CAMERAS.PO_DRIVING_REPLAY]);
				}
				else
				{
					// Without cloning, the PO camera repeats the PI steps on its own.
					ChangeBehaviour(poCamera, CAMERA_BEHAVIOUR.PARENT, pivot.gameObject, pivot);
					ChangePivot((ILogicCamera)poCamera, pivot, PIVOT_TYPE.DRIVING);
                    _cameraSystem.ChangeRenderMode(poCamera, settingsByType[LOGIC_CAMERAS.PO_DRIVING_REPLAY]);
                    poCamera.transform.localPosition = Vector3.zero;
				}
            }
        }

    }
}
