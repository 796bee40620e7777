/*
 * Builds the current vehicle's telemetry panel at runtime. Outside replay, the HUD data comes from
 * the live vehicle service: either its event-hub notice or, if the scene's service is already
 * ready when InitializeComponent runs, that service directly. When no remote vehicle exists yet,
 * loading waits for OnRemoteVehicle. In replay, the HUD data comes from the vehicle database,
 * looked up by the replay session's vehicle. These paths, OnEnable and entering simulation all
 * call LoadVehicleTelemetryPanel, which builds once per _loaded cycle. Disabling the component or
 * leaving simulation clears _loaded and the HUD data so the next trigger rebuilds.
 */
using System.Collections.Generic;
using System;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using TellaDor.SimulatorModes;
using TellaDor.ZMS;
using Zenject;

using TellaDor.Services.Replay;

namespace TellaDor.HUD
{
    public class HCOM_PI_Telemetry : AbstractHComponent
    {
        /// <summary>
        /// Provides TelemetryFilePath, checked before loading in replay mode.
        /// </summary>
        private IContextService _contextService;
        
        /// <summary>
        /// Holds the TelemetryCanvasGroup whose first child is replaced by the vehicle panel.
        /// </summary>
        private HDES_PI_Telemetry telemetryDescriptor;

        /// <summary>
        /// Globalorchestrator is the scope for starting the simulation and setting
        /// the global preferences
        /// </summary>
        private GlobalOrchestratorFromList _globalOrchestrator;

        /// <summary>
        /// EventHub service to dispatch the events between components
        /// </summary>
        private IEventHUB _eventHub;

        /// <summary>
        /// Set only by OnReadyVehicleService and cleared in OnDestroy. Outside replay, the panel's
        /// HUD data is read from its RemoteStaticInfo.
        /// </summary>
        private VehicleDynamics.IVehicleService _vehicleService;

        /// <summary>
        /// Instantiates both the panel prefab and its components, so they are created through the
        /// container.
        /// </summary>
        private DiContainer _container;

        private ISimulatorModes _simulatorModes;

        private IGlobalTelemetryService _globalTelemetryService;

        private IVehicleDatabaseService _vehicleDb;

        /// <summary>
        /// Its Session names the replay vehicle. When Session is still null, OnSessionInfoLoaded is
        /// used instead.
        /// </summary>
        private ReplayFileManager _replayFile;

        /// <summary>
        /// Keys are descriptor type names as given by Type.ToString(). Values are comma-separated
        /// component type names, each resolved with Type.GetType.
        /// </summary>
        [Inject(Id = "descriptorsToComponents")]
        protected Dictionary<string, string> DescriptorToComponent;

        /// <summary>
        /// Zenject method injection. It stores the services, hooks the orchestrator's enter and
        /// exit events, and subscribes to vehicle-service notices only while _subscribed is false.
        /// OnDestroy clears that flag and the subscription.
        /// </summary>
        [Inject]
        private void Initialize(IConfiguration configuration,
            IContextService contextService,
            GlobalOrchestratorFromList globalOrchestrator,
            IEventHUB eventHub,
            DiContainer container,
            ISimulatorModes simulatorModes,
            IGlobalTelemetryService globalTelemetryService,
            IVehicleDatabaseService vehicleDb,
            ReplayFileManager replayFile,
            VehicleDynamics.IVehicleService vehicleService)
        {

            _contextService = contextService;
            _globalOrchestrator = globalOrchestrator;
            _eventHub = eventHub;
            _container = container;
            _simulatorModes = simulatorModes;
            _globalTelemetryService = globalTelemetryService;
            _vehicleDb = vehicleDb;
            _replayFile = replayFile;
            _sceneVehicleService = vehicleService;
       
            _globalOrchestrator.OnGoToSimulationEvent += OnEnterSimulation;
            _globalOrchestrator.OnBackFromSimulationEvent += OnExitSimulation;
            _hudVehicleData = null;
           

            if (!_subscribed)
            {
                _subscribed = true;

                _eventHub = eventHub;

                _vehicleSubscription = _eventHub.Subscribe<VehicleDynamics.IVehicleService>(OnReadyVehicleService);
            }
        }

        /// <summary>
        /// Kept so OnDestroy can unsubscribe this exact subscription.
        /// </summary>
        TellaDor.ZMS.Subscription<VehicleDynamics.IVehicleService> _vehicleSubscription;

        private bool _subscribed;

        /// <summary>
        /// The scene's vehicle service, whose ready notice may have gone out before this screen
        /// was built.
        /// </summary>
        private VehicleDynamics.IVehicleService _sceneVehicleService;

        /// <summary>
        /// Can be reached both from the event hub and from InitializeComponent; _loaded keeps the
        /// panel from being built twice.
        /// </summary>
        private void OnReadyVehicleService(VehicleDynamics.IVehicleService obj)
        {
            _vehicleService = obj;

            if (_vehicleService.RemoteMotorVehicle == null)
                _vehicleService.OnRemoteVehicle += OnRemoteVehicle;
            else
                LoadVehicleTelemetryPanel();

        }

        #region LOAD PANEL
        /// <summary>
        /// True from the start of a build until OnDisable or OnExitSimulation clears it.
        /// </summary>
        private bool _loaded;

        private void LoadVehicleTelemetryPanel()
        {

            // Bails out before injection (no telemetry service yet), when a replay has no
            // telemetry file, when the panel is already loaded,
            // when there is no data source yet, or when the component is disabled. A later
            // callback retries.
            if(ObjectUtil.IsNull(_globalTelemetryService) || (_simulatorModes.Mode == Mode.Replay && !ReplayFileManager.Exists(_contextService.GetVariableValue<string>("TelemetryFilePath"))) ||
                _loaded || (ObjectUtil.IsNull(_vehicleService) && ObjectUtil.IsNull(_hudVehicleData)) || 
                !this.enabled)
                return;

            // Set before the build, so any later trigger in the same cycle returns at the guard.
            _loaded = true;

            // In replay, the HUD data already set from the replay session is kept.
            if (_simulatorModes.Mode != Mode.Replay)
                _hudVehicleData = _vehicleService.RemoteStaticInfo.HudData;
            
            (_globalTelemetryService as GlobalTelemetryService).VehicleInfo = _hudVehicleData;

            //Destroy sample widget
            var defaultPanel = telemetryDescriptor.TelemetryCanvasGroup.transform.GetChild(0).gameObject;
            // DestroyImmediate removes the child at once. On a rebuild where the canvas group
            // holds only the previous panel, that panel is the child replaced.
            UnityEngine.Object.DestroyImmediate(defaultPanel);

            var hudPanel = _hudVehicleData.telemetryPanel;

            // The prefab is loaded as a resource by the name of the HUD data's panel object.
            var spawnedPanel = _container.InstantiatePrefabResource(hudPanel.name);
            spawnedPanel.transform.parent = telemetryDescriptor.TelemetryCanvasGroup.transform;

            var rect = spawnedPanel.GetComponent<UnityEngine.RectTransform>();
            // Zero-to-one anchors with a zero sizeDelta stretch the panel to its parent. Position
            // and scale are reset after reparenting.
            if (rect != null)
           {
                rect.anchorMax = UnityEngine.Vector2.one;
                rect.anchorMin = UnityEngine.Vector2.zero;
                rect.sizeDelta = UnityEngine.Vector2.zero;

                rect.localPosition = UnityEngine.Vector3.zero;
                rect.localScale = UnityEngine.Vector3.one;
                rect.anchoredPosition = UnityEngine.Vector2.zero;
            }

            // By default this finds only descriptors on active objects, including the panel root.
            var panelDescriptors = spawnedPanel.GetComponentsInChildren<AbstractHComponentDescriptor>();
            // Cleared so components from an earlier build are not shown again.
            componentsToShow.Clear();
            foreach (var descriptor in panelDescriptors)
            {
                string descriptorType = descriptor.GetType().ToString();
                string component;
                // Descriptor types missing from the map get no component.
                if (DescriptorToComponent.TryGetValue(descriptorType, out component))
                {
                    var splittedComponents = component.Split(',');
                    for (int index = 0; index < splittedComponents.Length; index++)
                    {

                        // Trim drops spaces after commas, so the value "A, B" creates components A
                        // and B on the descriptor's object.
                        var newComponent = _container.InstantiateComponent(Type.GetType(splittedComponents[index].Trim()), descriptor.gameObject) as AbstractHComponent;


                        newComponent.InitializeComponent(ParentScreen, descriptor);

                        componentsToShow.Add(newComponent);
          
                    }
                }
            }

            // Showing starts only after every component has been created and initialized.
            foreach (var component in componentsToShow)
            {
                component.ShowComponent(_screenData);
            }
                
        }

        /// <summary>
        /// Unsubscribes itself, so this handler loads the panel once for each subscription.
        /// </summary>
        private void OnRemoteVehicle()
        {
            _vehicleService.OnRemoteVehicle -= OnRemoteVehicle;

            LoadVehicleTelemetryPanel();
        }

        #endregion

        /// <summary>
        /// The cast descriptor provides the canvas group that LoadVehicleTelemetryPanel fills.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            telemetryDescriptor = (HDES_PI_Telemetry)descriptor;

            // The scene publishes its ready vehicle service while it loads, before the screen
            // subscribes, so a service already ready is taken here.
            if (_sceneVehicleService.IsServiceReady)
                OnReadyVehicleService(_sceneVehicleService);
        }

        /// <summary>
        /// Nothing happens here; the panel's components are shown when LoadVehicleTelemetryPanel
        /// builds them.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
          
        }

        List<AbstractHComponent> componentsToShow = new List<AbstractHComponent>();
        /// <summary>
        /// Null means no vehicle data is available yet. Set outside replay by the load itself, and
        /// in replay by the session-info lookups below.
        /// </summary>
        private HUDVehicleData _hudVehicleData;

       

        /// <summary>
        /// Detaches every subscription made by Initialize and OnReadyVehicleService, and resets
        /// _subscribed so a new injection subscribes again.
        /// </summary>
        private void OnDestroy()
        {
            if (ObjectUtil.IsNotNull(_vehicleService))
                _vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            _vehicleService = null;
            _subscribed = false;
            _eventHub.UnSubscribe(_vehicleSubscription);

            if (ObjectUtil.IsNotNull(_globalOrchestrator))
            {
                _globalOrchestrator.OnBackFromSimulationEvent -= OnExitSimulation;
                _globalOrchestrator.OnGoToSimulationEvent -= OnEnterSimulation;
            }
        }

        /// <summary>
        /// Forces a rebuild on the next enable.
        /// </summary>
        private void OnDisable()
        {
            _loaded = false;
            _hudVehicleData = null;
        }

        /// <summary>
        /// In replay, when the session is not loaded yet, the load call below returns early and
        /// OnSessionInfoLoaded retries later. A vehicle key missing from the database leaves the
        /// HUD data null.
        /// </summary>
        private void OnEnable()
        {
            if(ObjectUtil.IsNotNull(_simulatorModes) && _simulatorModes.Mode == Mode.Replay)
            {
                if(ObjectUtil.IsNull(_replayFile.Session))
                {
                    _replayFile.OnSessionInfoLoaded += OnSessionInfoLoaded;
                }
                else
                {
                    _hudVehicleData = ObjectUtil.IsNotNull(_vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle)) ? _vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle).HudData : null;
                }
            }

            LoadVehicleTelemetryPanel();
        }

        /// <summary>
        /// One-shot: it detaches itself before resolving the session vehicle and loading.
        /// </summary>
        private void OnSessionInfoLoaded()
        {
            _replayFile.OnSessionInfoLoaded -= OnSessionInfoLoaded;

            _hudVehicleData = ObjectUtil.IsNotNull(_vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle)) ? _vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle).HudData : null;
            LoadVehicleTelemetryPanel();
        }

        /// <summary>
        /// Runs the same replay lookup as OnEnable, on entering simulation.
        /// </summary>
        private void OnEnterSimulation()
        {
            if (ObjectUtil.IsNotNull(_simulatorModes) && _simulatorModes.Mode == Mode.Replay)
            {
                if (ObjectUtil.IsNull(_replayFile.Session))
                    _replayFile.OnSessionInfoLoaded += OnSessionInfoLoaded;
                else
                    _hudVehicleData = ObjectUtil.IsNotNull(_vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle)) ? _vehicleDb.GetByMenuKey(_replayFile.Session.Vehicle).HudData : null;
            }
            LoadVehicleTelemetryPanel();
        }

        /// <summary>
        /// Same reset as OnDisable, so the next entry rebuilds the panel.
        /// </summary>
        private void OnExitSimulation()
        {
            _loaded = false;
            _hudVehicleData = null;
        }
    }
}
