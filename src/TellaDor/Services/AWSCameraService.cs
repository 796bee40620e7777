using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.VR;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using VehicleFactory;

namespace TellaDor.Services
{
    /// <summary>
    /// Base of the camera services. It owns the main logic camera, the settings by camera slot,
    /// the pivots (the local ones once the vehicle is ready, the remote ones when the remote
    /// vehicle arrives), and hands the environment's modifier changes to the camera effect
    /// handlers of the modifier's kind. Subclasses create the cameras and raise readiness.
    /// </summary>
    public abstract class AWSCameraService : MonoService, IAWSCameraService
    {
        /// <summary>
        /// Error group and code reported when a second instance is initialised.
        /// </summary>
        protected static class SERVICES_INIT_ERRORS
        {
            public const int INITIALIZATION_ISSUE = ErrorCodes.GROUP_SERVICES;
        }

        protected static class SERVICE_ERROR_LEVEL
        {
            public const int PROCESS_ERROR = ErrorCodes.CODE_SERVICES_INSTANCED_TWICE;
        }

        #region Fields

        protected LogicCamera mainCamera;
        protected IAWSCameraSystem _cameraSystem;
        protected PivotHandler _pivotHandler;
        protected IVehicleService _vehicleService;
        protected IInputService _inputService;
        protected IConfiguration _configuration;
        protected INetworkMessageService _networkService;
        protected IGlobalVRService _globalVrService;
        protected Dictionary<LOGIC_CAMERAS, LogicCameraSetting> settingsByType = new Dictionary<LOGIC_CAMERAS, LogicCameraSetting>();
        protected bool externalCamerasRegistered;

        private IEnvironmentService _environmentService;
        private ISceneryService _sceneryService;
        private AbstractCameraBehaviourData[] _cameraBehaviourData;
        private List<ICameraEffectHandler> _cameraEffectHandlers;
        private Pivot _currentPivot;

        #endregion

        #region Events

        public virtual event CameraPivotChanged OnCameraPivotChanged;

        public virtual event LogicCameraCreated OnCameraCreated;

        #endregion

        #region Properties

        public Transform MainCamera
        {
            get { return mainCamera.transform; }
        }

        public ILogicCamera MainLogicCamera
        {
            get { return mainCamera; }
        }

        public GameObject CurrentPivot
        {
            get { return _currentPivot != null ? _currentPivot.gameObject : null; }
        }

        /// <summary>
        /// The data of the loaded scenery, whose camera settings replace the external ones.
        /// </summary>
        protected SceneryData cameraSceneryData
        {
            get { return _sceneryService.SceneryData; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Called by the subclasses' injection. The settings are keyed by their camera slot; the
        /// environment's modifier events are followed from here on.
        /// </summary>
        public void ResolveDependencies(IInputService inputService, IVehicleFactoryService vehicleFactoryService, IVehicleService vehicleService,
                                        IConfiguration configuration, IAWSCameraSystem cameraSystem, PivotHandler pivotHandler,
                                        IEnvironmentService environmentService, LogicCameraSetting[] drivingCameraSettings,
                                        AbstractCameraBehaviourData[] cameraBehaviourData, List<ICameraEffectHandler> cameraEffectHandlers,
                                        INetworkMessageService networkService, ISceneryService sceneryService, IGlobalVRService globalVrService)
        {
            _inputService = inputService;
            _vehicleService = vehicleService;
            _configuration = configuration;
            _cameraSystem = cameraSystem;
            _pivotHandler = pivotHandler;
            _environmentService = environmentService;
            _cameraBehaviourData = cameraBehaviourData;
            _cameraEffectHandlers = cameraEffectHandlers;
            _networkService = networkService;
            _sceneryService = sceneryService;
            _globalVrService = globalVrService;

            foreach (LogicCameraSetting setting in drivingCameraSettings)
            {
                settingsByType[setting.CameraType] = setting;
            }

            _environmentService.OnModifierEnabled += HandlerOnModifierEnabled;
            _environmentService.OnModifierDisabled += HandleOnModifierDisabled;
        }

        public abstract void InitializeInScene(IExerciseConfiguration exerciseConfiguration);

        public virtual void FinalizeInScene()
        {
            IsServiceReady = false;
            _environmentService.OnModifierEnabled -= HandlerOnModifierEnabled;
            _environmentService.OnModifierDisabled -= HandleOnModifierDisabled;
        }

        public virtual void OnExerciseEndInScene()
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Registers the pivots of the scene as local once the vehicle is ready, but for those of the
        /// network's copies of the other station's pieces (its vehicle's among them), which its
        /// station sends as its vehicle's (AddRemotePivots).
        /// </summary>
        protected void CreateExternalCameras()
        {
            _vehicleService.SubscribeVehicleReady(RegisterScenePivots);
        }

        private void RegisterScenePivots()
        {
            foreach (Pivot pivot in FindObjectsOfType<Pivot>())
            {
                NetworkIdentity identity = pivot.GetComponentInParent<NetworkIdentity>();
                if (identity != null && !identity.netId.IsEmpty() && !identity.hasAuthority)
                    continue;
                _pivotHandler.AddPivot(pivot, PIVOT_SOURCE.LOCAL);
            }
            externalCamerasRegistered = true;
        }

        private NetworkMessageID pivotsMessage;

        /// <summary>
        /// The remote vehicle comes over the network, so its pivots are registered when it arrives.
        /// The copies of its pieces stand apart from its root's, so its pivots are asked of its
        /// station (VEHICLE_CAMERA_PIVOTS, relayed by the host), which answers with its vehicle's.
        /// </summary>
        protected void NetInitialize()
        {
            _vehicleService.OnRemoteVehicle += RegisterScenePivots;
            _vehicleService.OnRemoteVehicle += RequestRemotePivots;
            pivotsMessage = _networkService.RegisterClientMessageHandler<VehicleCameraPivotsNetMessage>(NetMessageType.VEHICLE_CAMERA_PIVOTS, OnVehicleCameraPivots);
            _networkService.RegisterServerBroadcastOthers<VehicleCameraPivotsNetMessage>(NetMessageType.VEHICLE_CAMERA_PIVOTS);
        }

        protected void NetFinalize()
        {
            _vehicleService.OnRemoteVehicle -= RegisterScenePivots;
            _vehicleService.OnRemoteVehicle -= RequestRemotePivots;
            _networkService.UnRegisterClientMessageHandler(pivotsMessage);
        }

        private void RequestRemotePivots()
        {
            _networkService.ClientSendMessageToServer(NetMessageType.VEHICLE_CAMERA_PIVOTS, new VehicleCameraPivotsNetMessage());
        }

        private void OnVehicleCameraPivots(BaseNetMessage message)
        {
            var pivots = (VehicleCameraPivotsNetMessage)message;
            if (pivots.Pivots.Count == 0)
                SendVehiclePivots();
            else
                AddRemotePivots(pivots);
        }

        /// <summary>
        /// This station's vehicle's pivots, in its root, once the network has spawned it.
        /// </summary>
        private void SendVehiclePivots()
        {
            NetworkIdentity identity = _vehicleService.MainVehicle == null ? null : _vehicleService.MainVehicle.GetComponentInVehicle<NetworkIdentity>();
            if (identity == null || identity.netId.IsEmpty())
                return;
            Transform root = identity.transform;
            var message = new VehicleCameraPivotsNetMessage(identity.netId);
            foreach (Pivot pivot in _vehicleService.MainVehicle.GetComponentsInVehicle<Pivot>())
            {
                var entry = new VehicleCameraPivotsNetMessage.PivotEntry
                {
                    Id = pivot.Id,
                    Position = root.InverseTransformPoint(pivot.transform.position),
                    Rotation = Quaternion.Inverse(root.rotation) * pivot.transform.rotation
                };
                pivot.Pivots.ForEach(type => entry.Types.Add(type.pivotType));
                message.Pivots.Add(entry);
            }
            _networkService.ClientSendMessageToServer(NetMessageType.VEHICLE_CAMERA_PIVOTS, message);
        }

        /// <summary>
        /// The other station's pivots put on its vehicle's copy (once) and registered as remote.
        /// </summary>
        private void AddRemotePivots(VehicleCameraPivotsNetMessage message)
        {
            GameObject vehicle = ClientScene.FindLocalObject(message.Vehicle);
            if (vehicle == null)
                return;
            foreach (VehicleCameraPivotsNetMessage.PivotEntry entry in message.Pivots)
            {
                string name = "Pivot " + entry.Id;
                if (vehicle.transform.Find(name) != null)
                    continue;
                var pivotObject = new GameObject(name);
                pivotObject.transform.SetParent(vehicle.transform, false);
                pivotObject.transform.localPosition = entry.Position;
                pivotObject.transform.localRotation = entry.Rotation;
                Pivot pivot = pivotObject.AddComponent<Pivot>();
                pivot.Id = entry.Id;
                entry.Types.ForEach(type => pivot.Pivots.Add(new PivotTypeIsUsed(type, true)));
                _pivotHandler.AddPivot(pivot, PIVOT_SOURCE.REMOTE);
            }
        }

        /// <summary>
        /// Adds the pivots under the object as local pivots.
        /// </summary>
        protected void AddPivots(GameObject root)
        {
            _pivotHandler.AddPivots(root, PIVOT_SOURCE.LOCAL);
        }

        #endregion

        #region Behaviours and pivots

        /// <summary>
        /// The main camera's next local pivot of the type; it becomes the current pivot when there
        /// is one.
        /// </summary>
        public Pivot NextPivot(PIVOT_TYPE pType)
        {
            Pivot pivot = _pivotHandler.NextPivot(PIVOT_SOURCE.LOCAL, pType, APPLY_ON_CAMERA.PI_CAMERA);
            if (pivot != null)
                _currentPivot = pivot;
            return pivot;
        }

        public void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, Pivot pivot)
        {
            ChangeBehaviour(mainCamera, behaviour, target, pivot);
        }

        public void ChangeBehaviour(ICameraBehaviourData behaviourData, GameObject target, Pivot pivot)
        {
            behaviourData.Target = target;
            behaviourData.Pivot = pivot;
            _cameraSystem.ChangeBehaviour(mainCamera, behaviourData);
        }

        /// <summary>
        /// The camera gets its own copy of the behaviour's settings with the target and pivot.
        /// </summary>
        protected void ChangeBehaviour(ILogicCamera camera, CAMERA_BEHAVIOUR behaviour, GameObject target, Pivot pivot)
        {
            ICameraBehaviourData behaviourData = AbstractCameraBehaviourData.CreateFor(_cameraBehaviourData, behaviour, target, pivot);
            if (behaviourData == null)
            {
                logger.LogError(ServiceName, string.Format("No camera behaviour data for {0}", behaviour));
                return;
            }
            _cameraSystem.ChangeBehaviour(camera, behaviourData);
        }

        protected void ChangePivot(Pivot pivot, PIVOT_TYPE type)
        {
            ChangePivot(mainCamera, pivot, type);
        }

        protected void ChangePivot(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
        {
            _cameraSystem.ChangePivot(camera, pivot, type);
            NotifyPivotChanged(camera, pivot, type);
        }

        protected void NotifyPivotChanged(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
        {
            if (camera == (ILogicCamera)mainCamera)
                _currentPivot = pivot;
            if (OnCameraPivotChanged != null)
                OnCameraPivotChanged(camera, pivot, type);
        }

        public virtual void EnableCameras(bool enable)
        {
            mainCamera.EnableInstancedCameras(enable);
        }

        public virtual void EnableCamerasWithLayer(bool enable, string layer)
        {
            mainCamera.EnableInstancedCamerasWithLayer(enable, layer);
        }

        #endregion

        #region Environment effects

        protected virtual void HandlerOnModifierEnabled(IModifierEnvironment environmentModifier)
        {
            EnableModifier(environmentModifier, mainCamera);
        }

        protected virtual void HandleOnModifierDisabled(IModifierEnvironment environmentModifier)
        {
            DisableModifier(environmentModifier, mainCamera);
        }

        /// <summary>
        /// Applies the modifier with every effect handler of its kind.
        /// </summary>
        protected void EnableModifier(IModifierEnvironment environmentModifier, ILogicCamera camera)
        {
            if (ObjectUtil.IsNull(environmentModifier))
                return;
            foreach (ICameraEffectHandler handler in _cameraEffectHandlers)
            {
                if (handler.TModifiers == environmentModifier.ModifierType)
                    handler.Apply(_environmentService, environmentModifier, camera);
            }
        }

        /// <summary>
        /// Reverts the effect handlers of the modifier's kind; a null modifier reverts nothing.
        /// </summary>
        protected void DisableModifier(IModifierEnvironment environmentModifier, ILogicCamera camera)
        {
            if (ObjectUtil.IsNull(environmentModifier))
                return;
            foreach (ICameraEffectHandler handler in _cameraEffectHandlers)
            {
                if (handler.TModifiers == environmentModifier.ModifierType)
                    handler.Revert(_environmentService, camera);
            }
        }

        #endregion
    }
}
