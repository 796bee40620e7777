/*
 * Shows a remote camera's live stream on a HUD panel while a non-replay simulation runs. Two flags
 * gate the stream. CamEnable follows the component's enabled state. onSimulation follows the
 * orchestrator's enter and exit events, which are ignored in replay mode. Every path that may
 * start the stream goes through one loader. It needs both flags and a configuration, looks up
 * stream settings by the context's remote serial number, builds an RTSP address and plays it.
 * Otherwise it shows a localized message on the descriptor's info object. Disabling the component
 * and leaving the simulation stop the player, and OnDestroy drops the event subscriptions.
 */
using Zenject;
using TellaDor.HUD;

using TellaDor.Services;
using TellaDor.SimulatorModes;
using TellaDor.Configuration;
using UnityEngine.UI;


namespace TellaDor.HUD
{
    public class HCOM_PI_CamStreaming : AbstractHComponent
    {
        #region Parameters
        private IConfiguration _configuration;
        private IContextService _contextService;

        /// <summary>
        /// Follows the enabled state: OnEnable sets it and OnDisable clears it. The loader plays
        /// nothing while it is false.
        /// </summary>
        private bool CamEnable = false;
        /// <summary>
        /// Becomes true when a non-replay simulation starts, either through the enter event or in
        /// InitializeComponent when the simulation is already running. The exit event clears it.
        /// </summary>
        private bool onSimulation = false;

        private string url;

        private HDES_PI_CamStreaming camStreamingDescriptor;
        private GlobalOrchestratorFromList _globalOrchestrator;
        private ISimulatorModes _simMode;
        #endregion


        #region configuration
        /// <summary>
        /// Zenject calls this at injection time; OnDestroy removes the two orchestrator
        /// subscriptions made here.
        /// </summary>
        [Inject]
        private void Initialize(IConfiguration configuration, IContextService contextService, GlobalOrchestratorFromList globalOrchestrator, ISimulatorModes simMode)
        {
            _configuration = configuration;
            _contextService = contextService;
            _globalOrchestrator = globalOrchestrator;
            _simMode = simMode;
            _globalOrchestrator.OnGoToSimulationEvent += OnEnterSimulation;
            _globalOrchestrator.OnBackFromSimulationEvent += OnExitSimulation;
        }
        #endregion

        #region Initialization
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            //Save component descriptor
            base.InitializeComponent(screen, descriptor);

            camStreamingDescriptor = (HDES_PI_CamStreaming)descriptor;
            // A panel built once the simulation runs (its screen is shown after the load) starts
            // the stream now: the start's event has passed and the panel was enabled before it
            // had its descriptor.
            if (_globalOrchestrator.InSimulation && _simMode.Mode != Mode.Replay)
            {
                onSimulation = true;
                if (CamEnable)
                {
                    LoadFoscam();
                }
            }
        }

        #endregion

        #region Function to Show component
        public override void ShowComponent(object screenData)
        {
        }

        #endregion

        #region Event functions
        private void OnDisable()
        {
            CamEnable = false;
            if (ObjectUtil.IsNotNull(camStreamingDescriptor) && ObjectUtil.IsNotNull(camStreamingDescriptor.PlayVlc))
            {
                camStreamingDescriptor.PlayVlc.StopFoscam();
            }
        }

        private void OnEnable()
        {
            CamEnable = true;
            // Enabling before InitializeComponent only sets the flag, because the descriptor is
            // still null.
            if (ObjectUtil.IsNotNull(camStreamingDescriptor) && ObjectUtil.IsNotNull(camStreamingDescriptor.PlayVlc))
            {
                LoadFoscam();
            }
        }

        private void OnDestroy()
        {
            if (ObjectUtil.IsNotNull(_globalOrchestrator))
            {
                _globalOrchestrator.OnGoToSimulationEvent -= OnEnterSimulation;
                _globalOrchestrator.OnBackFromSimulationEvent -= OnExitSimulation;
            }
        }

        private void LoadFoscam()
        {
            // All three conditions must hold. Otherwise the else branch shows the not-streaming
            // message, which is also how leaving the simulation updates the panel.
            if (ObjectUtil.IsNotNull(_configuration) && onSimulation && CamEnable)
            {
                if (ObjectUtil.IsNotNull(_configuration.FoscamConfigurationDB))
                {
                    // Every NUL character is removed before the lookup, so a value such as
                    // "AB12\0\0" is looked up as "AB12".
                    string serialnumber = _contextService.GetVariableValue<string>("Remote_Serial_Number").Replace("\0", string.Empty);
                    FoscamConfigParam param = _configuration.FoscamConfigurationDB.GetParamByID(serialnumber);
                    if (ObjectUtil.IsNotNull(param))
                    {
                        url = "rtsp://"+param.User+":"+param.Password+"@"+param.Ip+":"+param.Port+"/videoSub";
                    }
                    else
                    {
                        url = null;
                    }
                    // url is null only when no settings matched. That case shows the same message
                    // as a missing configuration database.
                    if(ObjectUtil.IsNotNull(url))
                    {
                        camStreamingDescriptor.PlayVlc.PlayFoscam(url);
                        camStreamingDescriptor.infoGO.SetActive(false);
                    }
                    else
                    {
                        camStreamingDescriptor.infoText.text = Localization.Get("Locution_0859");
                        camStreamingDescriptor.infoGO.SetActive(true);
                    }
                    
                }
                else
                {
                    camStreamingDescriptor.infoText.text = Localization.Get("Locution_0859");
                    camStreamingDescriptor.infoGO.SetActive(true);
                }
            }
            else
            {
                camStreamingDescriptor.infoText.text = Localization.Get("Locution_0860");
                camStreamingDescriptor.infoGO.SetActive(true);
            }
        }

        private void OnEnterSimulation()
        {
            // In replay both events are ignored, so onSimulation and the stream stay as they were.
            if (_simMode.Mode == Mode.Replay)
            {
                return;
            }
            onSimulation = true;
            LoadFoscam();
        }

        private void OnExitSimulation()
        {
            if (_simMode.Mode == Mode.Replay)
            {
                return;
            }
            onSimulation = false;
            // With onSimulation now false, the loader only shows the not-streaming message. The
            // player is then stopped explicitly.
            LoadFoscam();
            camStreamingDescriptor.PlayVlc.StopFoscam();
        }
        #endregion
    }
}
