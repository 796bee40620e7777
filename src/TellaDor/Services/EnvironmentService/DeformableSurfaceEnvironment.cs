using TellaDor.Services.Network.Messages;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// The deformable (snow-covered) ground of the scene. Deformation and the snow depth are
    /// switched by the deformable surface message, which the server relays to the other stations;
    /// each switch is told through OnEnvEvent. The surfaces under the cast position, which goes with
    /// the main vehicle once it is ready, are tracked by a DeformableSurfaceController while
    /// deformation is on, and levelled to the message's snow depth (the thickness's number in
    /// centimetres), those it reaches later as they are first tracked.
    /// </summary>
    public class DeformableSurfaceEnvironment : EnvironmentEvent, IDeformableSurfaceEnvironment
    {
        [SerializeField]
        private ThicknessSnowMode _thicknessSnowDefault;

        [SerializeField]
        private Transform _surfaceCastPosition;

        private bool _enableDeformation;
        private bool _tracking;
        private DeformableSurfaceController _controller;
        private INetworkMessageService _netService;
        private NetworkMessageID _networkMessageId;
        private int _levelled;

        [InjectOptional]
        private VehicleDynamics.IVehicleService _vehicleService;

        public override event EnvironmentEventDelegate OnEnvEvent;

        public override int EventID
        {
            get { return (int)ENVIRONMENT_EVENT_ID.SNOW; }
        }

        public override string LocalizationKey
        {
            get { return EnvironmentLocalizationKeys.LOC_SNOW; }
        }

        public bool EnableDeformation
        {
            get { return _enableDeformation; }
        }

        public ThicknessSnowMode ThicknessSnowDefault
        {
            get { return _thicknessSnowDefault; }
        }

        [Inject]
        private void Inject(ICoroutineService coroutineService, INetworkMessageService netService)
        {
            _controller = new DeformableSurfaceController(coroutineService, _surfaceCastPosition);
            _netService = netService;
            _netService.RegisterServerBroadcastOthers<DeformableSurfaceMessage>(NetMessageType.ENVIRONMENT_DEFORMABLE_SURFACE);
            _networkMessageId = _netService.RegisterClientMessageHandler<DeformableSurfaceMessage>(NetMessageType.ENVIRONMENT_DEFORMABLE_SURFACE, OnDeformableSurfaceMessage);
            if (ObjectUtil.IsNotNull(_vehicleService))
                _vehicleService.SubscribeVehicleReady(() => _surfaceCastPosition.SetParent(((Component)_vehicleService.MainVehicle).transform, false));
        }

        private void Update()
        {
            var tracked = _controller.ModifiedSurfaces;
            if (_enableDeformation && tracked.Count > _levelled)
                _controller.FlattenOffsetMap(SnowDepth(_thicknessSnowDefault), tracked.GetRange(_levelled, tracked.Count - _levelled));
            _levelled = tracked.Count;
        }

        /// <summary>
        /// 0 while deformation is off.
        /// </summary>
        public float GetCollisionOffset(Vector3 point)
        {
            if (!_enableDeformation)
                return 0f;
            return _controller.GetCollisionOffset(point);
        }

        /// <summary>
        /// The surface tracking starts the first time deformation is switched on.
        /// </summary>
        private void OnDeformableSurfaceMessage(BaseNetMessage message)
        {
            DeformableSurfaceMessage surfaceMessage = (DeformableSurfaceMessage)message;
            _thicknessSnowDefault = surfaceMessage.thicknessSnowMode;
            if (surfaceMessage.value && !_tracking)
            {
                _tracking = true;
                _controller.InitEnabledDeformableSurfaces();
            }
            _enableDeformation = surfaceMessage.value;
            _controller.FlattenOffsetMap(SnowDepth(_thicknessSnowDefault), _controller.ModifiedSurfaces);

            if (ObjectUtil.IsNotNull(OnEnvEvent))
                OnEnvEvent.Invoke(this, _enableDeformation);
        }

        private static float SnowDepth(ThicknessSnowMode thickness)
        {
            switch (thickness)
            {
                case ThicknessSnowMode.Snow15:
                    return 0.15f;
                case ThicknessSnowMode.Snow30:
                    return 0.3f;
                case ThicknessSnowMode.Snow40:
                    return 0.4f;
                default:
                    return 0f;
            }
        }

        private void OnDestroy()
        {
            if (ObjectUtil.IsNotNull(_netService))
                _netService.UnRegisterClientMessageHandler(_networkMessageId);
        }
    }
}
