/*
 * Mirrors live vehicle telemetry on an instructor panel: gear, lights, driver aids, speed, RPM,
 * steering and readings specific to the vehicle type. Injection wires the services and subscribes
 * to the telemetry-ready and back-from-simulation events, and InitializeComponent stores the
 * descriptor and blanks the indicators. CheckTelemetryActivation then turns on the
 * _telemetryEnable flag that Update polls each frame to call LoadTelemetry. While the flag is off
 * the panel is dimmed to half opacity and made non-interactive. Only the first Available
 * sub-panel, in the order car, truck, snowplow, motorbike, is driven.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using TellaDor.ZMS;
using UnityEngine;
using Zenject;
using Telemetry = TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class HCOM_PI_VehicleTelemetry : AbstractHComponent
    {
        private IConfiguration _configuration;
        private IContextService _contextService;
        /// <summary>
        /// Gate read by Update each frame; CheckTelemetryActivation is the only place that sets it
        /// true, while OnDisable, OnExitSimulation and OnDestroy clear it.
        /// </summary>
        private bool _telemetryEnable;

        private HDES_PI_VehicleTelemetry telemetryDescriptor;
        private IEventHUB _eventHub;
        private IGlobalTelemetryService _globalTelemetryService;
        private ISimulatorModes _simulatorModes;
        private GlobalOrchestratorFromList _globalOrchestrator;

        public HCOM_PI_VehicleTelemetry()
        {
            
        }
        
        /// <summary>
        /// Called by Zenject when dependencies are injected; the two event subscriptions made here
        /// are undone in OnDestroy, so both must stay paired.
        /// </summary>
        [Inject]
        private void Initialize(IConfiguration configuration, IContextService contextService, IEventHUB eventHub, ISimulatorModes simulatorModes, IGlobalTelemetryService globalTelemetryService, GlobalOrchestratorFromList globalOrchestrator)
        {
            _configuration = configuration;
            _contextService = contextService;
            _simulatorModes = simulatorModes;
            _eventHub = eventHub;
            _globalTelemetryService = globalTelemetryService;
            _globalOrchestrator = globalOrchestrator;

            _globalTelemetryService.OnSceneTelemetryServiceReady += OnTelemetryServiceReady;
            _globalOrchestrator.OnBackFromSimulationEvent += OnExitSimulation;
        }

        /// <summary>
        /// Starts dimmed and inactive; the CheckTelemetryActivation call at the end lights the
        /// panel at once if the service is already subscribed, otherwise OnTelemetryServiceReady or
        /// OnEnable do it later.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            telemetryDescriptor = (HDES_PI_VehicleTelemetry)descriptor;
            if (ObjectUtil.IsNotNull(telemetryDescriptor.RootPanel))
            {
                telemetryDescriptor.RootPanel.alpha = 0.5f;
                telemetryDescriptor.RootPanel.blocksRaycasts = false;
                telemetryDescriptor.RootPanel.interactable = false;
            }
            InitializationIndicators();
            CheckTelemetryActivation();
        }

        public override void ShowComponent(object screenData)
        {
            
        }

        /// <summary>
        /// Hides each image instantly (alpha 0, zero duration) so no stale indicator shows before
        /// the first LoadTelemetry; the branch order matches LoadTelemetry so the panel that is
        /// blanked is the one later driven.
        /// </summary>
        private void InitializationIndicators()
        {
            telemetryDescriptor.DippedBeamImage.CrossFadeAlpha(0f, 0f, false);
            telemetryDescriptor.MainBeamImage.CrossFadeAlpha(0f, 0f, false);
            telemetryDescriptor.LeftBlinkerImage.CrossFadeAlpha(0f, 0f, false);
            telemetryDescriptor.RightBlinkerImage.CrossFadeAlpha(0f, 0f, false);

            if (telemetryDescriptor.CarPanel.Available)
            {
                LoadInitialBasicIndicatorsTelemetry(telemetryDescriptor.CarPanel.BasicIndicatorsImages);
                LoadInitialOnboardTechnologiesTelemetry(telemetryDescriptor.CarPanel.OnboardTechnologiesImages);
            }
            else if(telemetryDescriptor.TruckPanel.Available)
            {
                telemetryDescriptor.TruckPanel.OpenningBoxImage.CrossFadeAlpha(0f, 0f, false);
                telemetryDescriptor.TruckPanel.DoorImage.CrossFadeAlpha(0f, 0f, false);
                telemetryDescriptor.TruckPanel.MainDoorImage.CrossFadeAlpha(0f, 0f, false);
                telemetryDescriptor.TruckPanel.SecondaryDoorImage.CrossFadeAlpha(0f, 0f, false);

                LoadInitialBasicIndicatorsTelemetry(telemetryDescriptor.TruckPanel.BasicIndicatorsImages);
                LoadInitialOnboardTechnologiesTelemetry(telemetryDescriptor.TruckPanel.OnboardTechnologiesImages);
            }
            else if(telemetryDescriptor.SnowplowPanel.Available)
            {
                LoadInitialBasicIndicatorsTelemetry(telemetryDescriptor.SnowplowPanel.BasicIndicatorsImages);
                LoadInitialOnboardTechnologiesTelemetry(telemetryDescriptor.SnowplowPanel.OnboardTechnologiesImages);

                telemetryDescriptor.SnowplowPanel.BeaconLightImage.CrossFadeAlpha(0f, 0f, false);
                telemetryDescriptor.SnowplowPanel.FloatingModeImage.CrossFadeAlpha(0f, 0f, false);
                telemetryDescriptor.SnowplowPanel.SpreaderSystemImage.CrossFadeAlpha(0f, 0f, false);
            }
            else if(telemetryDescriptor.MotorbikePanel.Available)
            {
                // The motorbike panel has its own warning images and only the ABS image from the
                // onboard technologies, so neither shared loader is used here.
                telemetryDescriptor.MotorbikePanel.MotorFailureImage.CrossFadeAlpha(0f, 0f, false);
                telemetryDescriptor.MotorbikePanel.NeutralImage.CrossFadeAlpha(0f, 0f, false);
                telemetryDescriptor.MotorbikePanel.NoFuelImage.CrossFadeAlpha(0f, 0f, false);
                telemetryDescriptor.MotorbikePanel.OnboardTechnologiesImages.ABSImage.CrossFadeAlpha(0f, 0f, false);
            }
        }

        private void OnDisable()
        {
            _telemetryEnable = false;
            if (ObjectUtil.IsNotNull(telemetryDescriptor.RootPanel))
            {
                telemetryDescriptor.RootPanel.alpha = 0.5f;
                telemetryDescriptor.RootPanel.blocksRaycasts = false;
                telemetryDescriptor.RootPanel.interactable = false;
            }
        }

        private void Update()
        {
            if (_telemetryEnable)
            {
                LoadTelemetry();
            }
        }

        /// <summary>
        /// Re-checks activation because OnDisable clears the flag; before InitializeComponent the
        /// descriptor null check in CheckTelemetryActivation keeps this a no-op.
        /// </summary>
        private void OnEnable()
        {
            CheckTelemetryActivation();
        }

        private void OnDestroy()
        {
            _telemetryEnable = false;
            if (ObjectUtil.IsNotNull(_globalTelemetryService))
            {
                _globalTelemetryService.OnSceneTelemetryServiceReady -= OnTelemetryServiceReady;
            }
            _globalOrchestrator.OnBackFromSimulationEvent -= OnExitSimulation;
        }

        private void CheckTelemetryActivation()
        {
            // All must hold: descriptor set, service present and subscribed, component enabled,
            // and, in Replay mode only, a replay file existing at the path stored in the context
            // variable TelemetryFilePath. If any fails the flag keeps its previous value; this
            // method never clears it.
            if (ObjectUtil.IsNotNull(telemetryDescriptor) && ObjectUtil.IsNotNull(_globalTelemetryService) && _globalTelemetryService.AmSubscribedToService() && enabled && (_simulatorModes.Mode != Mode.Replay || Services.Replay.ReplayFileManager.Exists(_contextService.GetVariableValue<string>("TelemetryFilePath"))))
            {
                _telemetryEnable = true;
                if (ObjectUtil.IsNotNull(telemetryDescriptor.RootPanel))
                {
                    telemetryDescriptor.RootPanel.alpha = 1f;
                    telemetryDescriptor.RootPanel.blocksRaycasts = true;
                    telemetryDescriptor.RootPanel.interactable = true;
                }
            }
        }

        private void LoadTelemetry()
        {
            // Multiplier defaults to 1 when no vehicle info is available.
            int multiplier = 1;
            if(ObjectUtil.IsNotNull(_globalTelemetryService.VehicleInfo))
            {
                multiplier = _globalTelemetryService.VehicleInfo.multiplier;
            }
            
            int gear = (int)_globalTelemetryService.GetValue(Telemetry.TelemetryId.GearShift);
            
            // Gear arrives scaled by the multiplier; a remainder of 1 marks a manual gear, which
            // is raised by 1 before integer division. With multiplier 10, raw 31 gives 32/10 = 3,
            // raw 30 gives 3, raw -11 gives -10/10 = -1; with multiplier 1 the remainder is always
            // 0, so the raw value shows unchanged.
            bool manual=(System.Math.Abs(gear)%multiplier) == 1;
            telemetryDescriptor.GearText.text = ((manual ? gear + 1 : gear) / multiplier).ToString();

            // Indicators is one channel: 1 lights the left blinker, 2 the right, and any other
            // value, including 0, leaves both off. The zero duration argument makes each change
            // instant.
            telemetryDescriptor.LeftBlinkerImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.Indicators) == 1f ? 1f : 0f, 0f, false);
            telemetryDescriptor.RightBlinkerImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.Indicators) == 2f ? 1f : 0f, 0f, false);
            telemetryDescriptor.DippedBeamImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.DipLights) != 0.0f ? 1f : 0f, 0f, false);
            telemetryDescriptor.MainBeamImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.HighBeam) != 0.0f ? 1f : 0f, 0f, false);

            // Same priority as InitializationIndicators; the blinker and beam images above are
            // updated whatever the vehicle, then only the first available panel.
            if (telemetryDescriptor.CarPanel.Available)
            {
                LoadCarTelemetry();
            }
            else if (telemetryDescriptor.TruckPanel.Available)
            {
                LoadTruckTelemetry();
            }
            else if (telemetryDescriptor.SnowplowPanel.Available)
            {
                LoadSnowplowTelemetry();
            }
            else if (telemetryDescriptor.MotorbikePanel.Available)
            {
                LoadMotorbikeTelemetry();
            }
        }

        private void LoadOnboardTechnologiesTelemetry(HDES_PI_VehicleTelemetry.OnboardTechnologies indicators)
        {
            // ESP and ASR each use one channel: 0 lights the plain image, 2 lights the running
            // image, and other values such as 1 show neither. ABS is inverted, its image showing
            // only while the value is 0.
            indicators.ESPImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.Esp) == 0.0 ? 1f : 0f, 0f, false);
            indicators.ESPRunningImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.Esp) == 2.0 ? 1f : 0f, 0f, false);
            indicators.ABSImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.Abs) != 0.0 ? 0f : 1f, 0f, false);
            indicators.ASRImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.Asr) == 0.0 ? 1f : 0f, 0f, false);
            indicators.ASRRunningImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.Asr) == 2.0 ? 1f : 0f, 0f, false);
            indicators.DifferentialLockImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.DifferentialLock) != 0.0f ? 1f : 0f, 0f, false);
        }

        private void LoadMainSlidersTelemetry(HDES_PI_VehicleTelemetry.MainSliders indicators)
        {
            // The slider receives the raw steer position while the text receives degrees; both
            // come from CalculateDegreeRotationValue.
            indicators.DegreeRotationSlider.value = CalculateDegreeRotationValue(indicators.DegreeRotationText);
            indicators.RPMSlider.value = _globalTelemetryService.GetValue(Telemetry.TelemetryId.RpmNormalized);
            indicators.RPMValueText.text = string.Format("{0:0.00}", (object)_globalTelemetryService.GetValue(Telemetry.TelemetryId.MotorRotation));
            indicators.SpeedSlider.value = _globalTelemetryService.GetValue(Telemetry.TelemetryId.VelocityNormalized);
            indicators.SpeedValueText.text = string.Format("{0:0.00}", (object)_globalTelemetryService.GetValue(Telemetry.TelemetryId.Velocity));
        }

        private void LoadBasicIndicatorsTelemetry(HDES_PI_VehicleTelemetry.MainIndicators indicators)
        {
            indicators.WarningImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.WarningLights) != 0.0 ? 1f : 0f, 0f, false);
            indicators.PositionBeamImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.PositionLights) != 0.0 ? 1f : 0f, 0f, false);
            indicators.FrontFogImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.FrontFogLights) != 0.0 ? 1f : 0f, 0f, false);
            // Belt is inverted: its image shows while the belt value is 0.
            indicators.BeltImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.Belt) != 0.0 ? 0f : 1f, 0f, false);
            indicators.BrakeImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.HandBrake) != 0.0 ? 1f : 0f, 0f, false);
            indicators.WiperImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.WindshieldWipers) != 0.0 ? 1f : 0f, 0f, false);
        }

        private void LoadInitialBasicIndicatorsTelemetry(HDES_PI_VehicleTelemetry.MainIndicators indicators)
        {
            indicators.WiperImage.CrossFadeAlpha(0f, 0f, false);
            indicators.WarningImage.CrossFadeAlpha(0f, 0f, false);
            indicators.PositionBeamImage.CrossFadeAlpha(0f, 0f, false);
            indicators.FrontFogImage.CrossFadeAlpha(0f, 0f, false);
            indicators.BrakeImage.CrossFadeAlpha(0f, 0f, false);
            indicators.BeltImage.CrossFadeAlpha(0f, 0f, false);
        }

        private void LoadInitialOnboardTechnologiesTelemetry(HDES_PI_VehicleTelemetry.OnboardTechnologies indicators)
        {
            indicators.ESPImage.CrossFadeAlpha(0f, 0f, false);
            indicators.ESPRunningImage.CrossFadeAlpha(0f, 0f, false);
            indicators.ABSImage.CrossFadeAlpha(0f, 0f, false);
            indicators.ASRImage.CrossFadeAlpha(0f, 0f, false);
            indicators.ASRRunningImage.CrossFadeAlpha(0f, 0f, false);
            indicators.DifferentialLockImage.CrossFadeAlpha(0f, 0f, false);
        }

        private void LoadSnowplowTelemetry()
        {
            // Retarder uses default float ToString formatting, unlike the two-decimal texts below.
            telemetryDescriptor.SnowplowPanel.RetarderText.text = _globalTelemetryService.GetValue(Telemetry.TelemetryId.Retarder).ToString();
            LoadBasicIndicatorsTelemetry(telemetryDescriptor.SnowplowPanel.BasicIndicatorsImages);
            LoadOnboardTechnologiesTelemetry(telemetryDescriptor.SnowplowPanel.OnboardTechnologiesImages);

            telemetryDescriptor.SnowplowPanel.ShovelHeightSlider.value = _globalTelemetryService.GetValue(Telemetry.TelemetryId.ShovelHeight);
            telemetryDescriptor.SnowplowPanel.ShovelHeightText.text = string.Format("{0:0.00}", (object)_globalTelemetryService.GetValue(Telemetry.TelemetryId.ShovelHeight));
            telemetryDescriptor.SnowplowPanel.TurningShovel1Slider.value = _globalTelemetryService.GetValue(Telemetry.TelemetryId.LeftShovelAngle);
            telemetryDescriptor.SnowplowPanel.TurningShovel1Text.text = string.Format("{0:0.00}", (object)_globalTelemetryService.GetValue(Telemetry.TelemetryId.LeftShovelAngle));

            // The second turning shovel slider is optional; when present, the first shovel text is
            // overwritten with both angles at one decimal, such as "12.5/-3.0".
            if (ObjectUtil.IsNotNull(telemetryDescriptor.SnowplowPanel.TurningShovel2Slider))
            {
                telemetryDescriptor.SnowplowPanel.TurningShovel2Slider.value = _globalTelemetryService.GetValue(Telemetry.TelemetryId.RightShovelAngle);
                telemetryDescriptor.SnowplowPanel.TurningShovel1Text.text = string.Format("{0:0.0}", (object)_globalTelemetryService.GetValue(Telemetry.TelemetryId.LeftShovelAngle)) + "/" + string.Format("{0:0.0}", (object)_globalTelemetryService.GetValue(Telemetry.TelemetryId.RightShovelAngle));
            }
            telemetryDescriptor.SnowplowPanel.SaltSpreaderSlider.value = _globalTelemetryService.GetValue(Telemetry.TelemetryId.SaltSpread);
            telemetryDescriptor.SnowplowPanel.SaltSpreaderText.text = string.Format("{0:0.00}", (object)_globalTelemetryService.GetValue(Telemetry.TelemetryId.SaltSpread));
            
            telemetryDescriptor.SnowplowPanel.BeaconLightImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.RotaryLight) != 0.0 ? 1f : 0f, 0f, false);
            telemetryDescriptor.SnowplowPanel.FloatingModeImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.FloatingMode) != 0.0 ? 1f : 0f, 0f, false);
            // Lit whenever the salt spread value is non-zero, the same value the spreader slider
            // shows.
            telemetryDescriptor.SnowplowPanel.SpreaderSystemImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.SaltSpread) != 0.0 ? 1f : 0f, 0f, false);
        }

        private void LoadTruckTelemetry()
        {
            // The trailer door fades over 0.4 seconds rather than instantly; DoorImage lights when
            // either bus door is open, while MainDoorImage and SecondaryDoorImage follow the front
            // and back doors separately.
            telemetryDescriptor.TruckPanel.OpenningBoxImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.TrailerDoor) != 0.0 ? 1f : 0f, 0.4f, false);
            telemetryDescriptor.TruckPanel.DoorImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.BusFrontDoor) != 0.0 || _globalTelemetryService.GetValue(Telemetry.TelemetryId.BusBackDoors) != 0.0 ? 1f : 0f, 0f, false);
            telemetryDescriptor.TruckPanel.MainDoorImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.BusFrontDoor) != 0.0 ? 1f : 0f, 0f, false);
            telemetryDescriptor.TruckPanel.SecondaryDoorImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.BusBackDoors) != 0.0 ? 1f : 0f, 0f, false);

            telemetryDescriptor.TruckPanel.RetarderText.text = _globalTelemetryService.GetValue(Telemetry.TelemetryId.Retarder).ToString();
            LoadBasicIndicatorsTelemetry(telemetryDescriptor.TruckPanel.BasicIndicatorsImages);
            LoadOnboardTechnologiesTelemetry(telemetryDescriptor.TruckPanel.OnboardTechnologiesImages);

            LoadMainSlidersTelemetry(telemetryDescriptor.TruckPanel.BasicSliders);
        }

        private void LoadCarTelemetry()
        {
            LoadBasicIndicatorsTelemetry(telemetryDescriptor.CarPanel.BasicIndicatorsImages);
            LoadOnboardTechnologiesTelemetry(telemetryDescriptor.CarPanel.OnboardTechnologiesImages);

            LoadMainSlidersTelemetry(telemetryDescriptor.CarPanel.BasicSliders);
        }

        private void LoadMotorbikeTelemetry()
        {
            LoadMainSlidersTelemetry(telemetryDescriptor.MotorbikePanel.BasicSliders);
            // Neutral shows only when the gear value, truncated to int, is 0, fading over 0.4
            // seconds; ABS is inverted as in LoadOnboardTechnologiesTelemetry.
            telemetryDescriptor.MotorbikePanel.NeutralImage.CrossFadeAlpha((int)_globalTelemetryService.GetValue(Telemetry.TelemetryId.GearShift) == 0 ? 1f : 0f, 0.4f, false);
            telemetryDescriptor.MotorbikePanel.OnboardTechnologiesImages.ABSImage.CrossFadeAlpha(_globalTelemetryService.GetValue(Telemetry.TelemetryId.Abs) != 0.0 ? 0f : 1f, 0f, false);
        }

        private float CalculateDegreeRotationValue(UnityEngine.UI.Text degreeText)
        {
            // Steering lock in degrees to each side; 900 is used when vehicle info is absent.
            int angleWheel = 900;
            if (ObjectUtil.IsNotNull(_globalTelemetryService.VehicleInfo))
            {
                angleWheel = _globalTelemetryService.VehicleInfo.steeringWheel;
            }
            
            var value = _globalTelemetryService.GetValue(Telemetry.TelemetryId.SteerPosition);
            // Maps the steer position from [-1, 1] to [0, 1], then to [-angleWheel, angleWheel]:
            // with 900 and a position of 0.5 this gives 0.75, then 1800 × 0.75 − 900 = 450, shown
            // as "450.00º". The net result equals position × angleWheel.
            value = (value + 1.0f) / 2.0f;
            value = (angleWheel * 2) * value - angleWheel;
            
            degreeText.text = string.Format("{0:0.00}", value) + "º";

            // Returns the raw steer position, read again from the service, rather than the degree
            // value written to the text.
            return _globalTelemetryService.GetValue(Telemetry.TelemetryId.SteerPosition);
        }

        /// <summary>
        /// Raised when the scene telemetry service is ready; re-running the check lights the panel
        /// if it was initialized before the subscription existed.
        /// </summary>
        private void OnTelemetryServiceReady()
        {
            CheckTelemetryActivation();
        }
        
        /// <summary>
        /// Same dimming as OnDisable, so leaving the simulation stops updates even while the
        /// component stays enabled.
        /// </summary>
        private void OnExitSimulation()
        {
            _telemetryEnable = false;
            if (ObjectUtil.IsNotNull(telemetryDescriptor.RootPanel))
            {
                telemetryDescriptor.RootPanel.alpha = 0.5f;
                telemetryDescriptor.RootPanel.blocksRaycasts = false;
                telemetryDescriptor.RootPanel.interactable = false;
            }
        }
    }
}
