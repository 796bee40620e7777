/*
 * Plays the main vehicle's motor, cabin and wheel sounds from the engine, gearbox, speed, key,
 * sensor and signal state. Three audio managers share the fields of this class. InitializeInScene
 * reads the vehicle components, instantiates the vehicle's sound parts and subscribes to input,
 * wiper, data bus, collision, speed limiter and environment events. It then starts LoadAsync,
 * which waits for the bundle service and vehicle before OnLoad builds the managers. If any
 * descriptors are queued, HandleAudioDescriptors loads their prefabs and calls NotifyReady, which
 * sets IsServiceReady. That flag gates all per-frame work in LateUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using VehicleDynamics;
using VehicleFactory;
using Zenject;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services {

    /// <summary>
	/// Class for controlling the audio of the vehicle
	/// </summary>
	public class VehicleAudioService : MonoService, IVehicleAudioService {

        [Inject]
        private IOrchestrator _orchestrator;
        [Inject]
        private IPhysicEnvironmentService groundService;
        [Inject]
        private Configuration.IConfiguration conf;
        [Inject]
        private IBundleService bundleService;

        /// <summary>
        /// These component references are set in InitializeInScene, and only when the service, its
        /// main vehicle and that vehicle's dynamics are all non-null. Otherwise they keep their
        /// default null.
        /// </summary>
        private IVehicle vehicleQuery;
        private ISpeedControlDevice controlSpeed;
        private IEngine engine;
        private IGearbox gearbox;
        private IVehicleInput vehicleInput;
        private Perception.IVehiclePerceptionController perceptionController;
        [Inject]
        private IVehicleService vehicleService;
        [Inject]
        private IInputService inputService;
        [Inject]
        private IDataBusService dataBus;
        [Inject]
        private IVehicleFactoryService vehicleFactoryService;
        [Inject]
        private IEnvironmentService environmentservice;

        [Inject]
        private IVehicleWiperManager wiperManager;

        /// <summary>
        /// Each scene audio manager is initialised once the orchestrator finishes loading and is
        /// finished in FinalizeInScene.
        /// </summary>
        [Inject]
        private List<Audio.Managers.ISceneAudioManager> sceneAudioManagers;

		/// <summary>
		/// Created lazily by AddAudioDescriptor, consumed by HandleAudioDescriptors and cleared
		/// once it has run.
		/// </summary>
		private List<AudioDescriptor> Descriptors;
		
		/// <summary>
		/// Holds the motor, cabin and wheel managers in that order, so listening mode can be
		/// switched on all three at once; it is assigned only after all three constructors succeed.
		/// </summary>
		private List<VehicleAudioManager> AudioManagers;
		
		private MotorAudioManager MotorManager;
		
		private CabinAudioManager CabinManager;
		
		private WheelAudioManager WheelManager;
		
		private readonly string logTag = typeof(VehicleAudioService).ToString();
		
		/// <summary>
		/// OnLoad receives MotorMixer from LoadAsync and writes it back before building
		/// MotorAudioManager.
		/// </summary>
		public AudioMixer MotorMixer;
		public AudioMixer CabinMixer;
		public AudioMixer WheelsMixer;

		
		/// <summary>
		/// Copied from the engine and vehicle in OnLoad and handed to the motor and wheel manager
		/// constructors.
		/// </summary>
		private float MAXrpm;
		
		private float IDLErmp;
		
		private float MaxVel;

		/// <summary>
		/// Replaced in OnLoad with 16 or 7, depending on the configured product model.
		/// </summary>
		private int MaxGear = 7;
		
		/// <summary>
		/// The engine state seen on the previous frame, used to detect start and stop edges so that
		/// ignition and shutdown sounds fire once per change.
		/// </summary>
		private bool engineworking = false;
		
		/// <summary>
		/// True while the key is held in position 1; it stops the ignition loop coroutine from
		/// being started again on every frame.
		/// </summary>
		private bool holdingkey = false;
		
		/// <summary>
		/// keyon and lastkeyon together make the cabin alarm start only on the frame the key first
		/// reaches an on position.
		/// </summary>
		private bool keyon = false;
		
		private bool lastkeyon = false;

        /// <summary>
        /// The three signal flags are OR-ed together so the signal sound keeps playing while any of
        /// the warning or blinker lights is on.
        /// </summary>
        private bool activewarning = false;

        private bool activeleftblink = false;

        private bool activerightblink = false;

		public VehicleAudioService ()
		{
		}

		public override event ServiceReady OnServiceReady;

		public override event ServiceInitializationFailed OnServiceFailed;

		/// <summary>
		/// Raises the initialize in scene event. 
		/// </summary>
		/// <param name="exerciseConfiguration">Exercise configuration.</param>
		public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
		{
			// A second instance reports the failure and returns before any subscription or
			// loading, so the duplicate never plays anything.
			if (CheckInstance()) {
				if (OnServiceFailed != null) {
					OnServiceFailed.Invoke(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE, String.Format("Service {0} has been instanced twice", ServiceName));
				}
				return;
			}

            // Query interfaces to avoid a bigger Context but it is not perfect still.
            if (ObjectUtil.IsNotNull(vehicleService) && ObjectUtil.IsNotNull(vehicleService.MainVehicle) && ObjectUtil.IsNotNull(vehicleService.MainVehicle.Dynamics))
            {
                vehicleQuery = vehicleService.MainVehicle.Dynamics;
                controlSpeed = vehicleQuery.GetInteriorComponent<ISpeedControlDevice>();
                perceptionController = vehicleService.MainVehicle.PerceptionController;
                engine = vehicleQuery.GetInteriorComponent<IEngine>();
                gearbox = vehicleQuery.GetInteriorComponent<IGearbox>();
                vehicleInput = vehicleQuery.GetInteriorComponent<IVehicleInput>();

            }
            // Runs before the subscriptions, and any failure in it is reported without stopping
            // initialisation.
            CreateAudioDescriptors();

            // These events are subscribed to change sound states.
            if (ObjectUtil.IsNotNull(inputService))
            {
                // VICANGUT2 switches every manager to interior listening; the four other view
                // buttons switch them to exterior listening.
                inputService.SubscribeButtonPressed(OnDriving, ControlMappingTypes.VICANGUT2);
                inputService.SubscribeButtonPressed(OnExternal, ControlMappingTypes.VICANGUT3A);
                inputService.SubscribeButtonPressed(OnExternal, ControlMappingTypes.VICANGUT3B);
                inputService.SubscribeButtonPressed(OnExternal, ControlMappingTypes.VICANGUT4LEFT);
                inputService.SubscribeButtonPressed(OnExternal, ControlMappingTypes.VICANGUT4RIGHT);
                // Press and release are paired, so the horn sounds only while the button is held.
                inputService.SubscribeButtonPressed(HornActive, ControlMappingTypes.BOCINA);
                inputService.SubscribeButtonReleased(HornInactive, ControlMappingTypes.BOCINA);
                inputService.SubscribeButtonPressed(OnBusBell, ControlMappingTypes.BUS_BELL);
            }

            if (ObjectUtil.IsNotNull(wiperManager)) { 
                wiperManager.OnPlayWiper += OnWiper;
                wiperManager.OnStopWiper += OnStopWiper;
            }

            if (ObjectUtil.IsNotNull(dataBus))
            {
                dataBus.SubscribeOnChangeValue(DataBusKey.WarningLights, HandleWarning);
                dataBus.SubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, HandleLeftBlinkerLights);
                dataBus.SubscribeOnChangeValue(DataBusKey.RightBlinkerLights, HandleRightBlinkerLights);
            }

            // vehicleQuery is null here when the vehicle chain was missing, and then no collision
            // subscription is made.
            if (ObjectUtil.IsNotNull(vehicleQuery))
            {
                vehicleQuery.VehicleRigidbody.OnVehicleCollision += OnCollision;
            }

            if (ObjectUtil.IsNotNull(controlSpeed))
            {
                controlSpeed.OnTryingMoveFasterThanSpeedLimit += OnSpeedLimiter;
            }

            if (ObjectUtil.IsNotNull(environmentservice))
            {
                environmentservice.OnModifierEnabled += HandleOnModifierEnabled;
                environmentservice.OnModifierDisabled += HandleOnModifierDisabled;
            }

            // Scene audio managers are initialised only after the orchestrator reports that the
            // whole load is complete.
            _orchestrator.OnLoadComplete += OrchestratorOnLoadComplete;
            // Stays false until NotifyReady, so LateUpdate does nothing while the assets are
            // loading.
            IsServiceReady = false;
			StartCoroutine(LoadAsync());

		}

	    /// <summary>
	    /// Called once the orchestrator has completed loading.
	    /// </summary>
	    private void OrchestratorOnLoadComplete()
	    {
	        // Unsubscribing first makes this handler run once per subscription.
	        _orchestrator.OnLoadComplete -= OrchestratorOnLoadComplete;
			foreach(var audiomanager in AudioManagers)
			{
            }
			// The scene's audio managers subscribe to what they sound once the scene is complete.
			foreach (var sceneAudioManager in sceneAudioManagers)
			{
				sceneAudioManager.Init();
			}
        }


		/// <summary>
		/// Raises the on exercise end in scene event.
		/// </summary>
		public void OnExerciseEndInScene()
		{
            // Clearing the flag stops all LateUpdate sound control until the service is made ready
            // again.
            IsServiceReady = false;
		}

        /// <inheritdoc />
		public void FinalizeInScene()
		{
			// Releases the three managers built in OnLoad, then finishes each scene audio manager.
			MotorManager.Release();
			CabinManager.Release();
			WheelManager.Release();
			foreach (var sceneAudioManager in sceneAudioManagers)
			{
				sceneAudioManager.Finish();
			}
		}

        /// <inheritdoc />
		public void Dispose()
		{
			// Removes the same handlers that InitializeInScene added, with the same button
			// mappings.
			inputService.UnsubscribeButtonPressed(OnDriving,ControlMappingTypes.VICANGUT2);
			inputService.UnsubscribeButtonPressed(OnExternal,ControlMappingTypes.VICANGUT3A);
			inputService.UnsubscribeButtonPressed(OnExternal,ControlMappingTypes.VICANGUT3B);
			inputService.UnsubscribeButtonPressed(OnExternal,ControlMappingTypes.VICANGUT4LEFT);
			inputService.UnsubscribeButtonPressed(OnExternal,ControlMappingTypes.VICANGUT4RIGHT);
			inputService.UnsubscribeButtonPressed(HornActive, ControlMappingTypes.BOCINA);
			inputService.UnsubscribeButtonReleased(HornInactive, ControlMappingTypes.BOCINA);
			inputService.UnsubscribeButtonPressed(OnBusBell,ControlMappingTypes.BUS_BELL);
            if (ObjectUtil.IsNotNull(wiperManager))
            {
                wiperManager.OnPlayWiper -= OnWiper;
                wiperManager.OnStopWiper-= OnStopWiper;
            }
            dataBus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, HandleWarning);
            dataBus.UnsubscribeOnChangeValue(DataBusKey.LeftBlinkerLights, HandleLeftBlinkerLights);
            dataBus.UnsubscribeOnChangeValue(DataBusKey.RightBlinkerLights, HandleRightBlinkerLights);

            if (ObjectUtil.IsNotNull(vehicleQuery))
            {
                vehicleQuery.VehicleRigidbody.OnVehicleCollision -= OnCollision;
            }

            if (ObjectUtil.IsNotNull(controlSpeed))
            {
                controlSpeed.OnTryingMoveFasterThanSpeedLimit -= OnSpeedLimiter;
            }

            if (ObjectUtil.IsNotNull(environmentservice))
            {
                environmentservice.OnModifierEnabled -= HandleOnModifierEnabled;
                environmentservice.OnModifierDisabled -= HandleOnModifierDisabled;
            }

        }

		/// <summary>
		/// Get the Motor AudioMixer.
		/// </summary>
		/// <returns>The motor mixer.</returns>
		public AudioMixer GetMotorMixer()
		{
			return MotorMixer;
		}

		/// <summary>
		/// Get the Cabin AudioMixer.
		/// </summary>
		/// <returns>The cabin mixer.</returns>
		public AudioMixer GetCabinMixer()
		{
			return CabinMixer;
		}

		/// <summary>
		/// Get the Wheels AudioMixer.
		/// </summary>
		/// <returns>The wheels mixer.</returns>
		public AudioMixer GetWheelsMixer()
		{
			return WheelsMixer;
		}

		/// <summary>
		/// Sets the motor audio.
		/// </summary>
		/// <param name="motoraudio">Motoraudio.</param>
		public void SetMotorAudio(MotorAudio motoraudio)
		{
			if(ObjectUtil.IsNotNull(MotorManager))
			{
                MotorManager.SetAudioController(motoraudio);
            }
		}

		/// <summary>
		/// Sets the wheel audio.
		/// </summary>
		/// <param name="wheelaudio">Wheelaudio.</param>
		public void SetWheelAudio(WheelAudio wheelaudio)
		{
			if(ObjectUtil.IsNotNull(WheelManager))
			{
				WheelManager.SetAudioController(wheelaudio);
				// The wheel manager also receives the ground's available physic materials
				// alongside the new controller, so ground sounds can be picked per surface.
				WheelManager.setPhysicMaterials(groundService.PhysicMaterialsAvailable);
			}
		}

		/// <summary>
		/// Sets the cabin audio.
		/// </summary>
		/// <param name="cabinaudio">Cabinaudio.</param>
		public void SetCabinAudio(CabinAudio cabinaudio)
		{
            if (ObjectUtil.IsNotNull(CabinManager))
            {
                CabinManager.SetAudioController(cabinaudio);
                // Called with null only for its effect, which is to stop any hail and rain sound
                // on the new cabin controller.
                HandleOnModifierEnabled(null);
            }
		}

		/// <summary>
		/// Update the audio, change volume and pitch according to the simulation events
		/// </summary>
		public void LateUpdate()
		{
			// Runs every frame after Update, once the service is ready. Motor tasks need
			// MotorManager, and wheel and cabin tasks need their own managers.
			if(IsServiceReady)
			{
                //MOTOR TASKS
                if (ObjectUtil.IsNotNull(MotorManager))
                {
                     // While the engine runs, ignition fires once on the off-to-on edge. The
                     // transmission sound then follows rpm and gear, and the crankshaft sound
                     // follows speed.
                     if (engine.IsWorking())
                    {
                        if (engineworking != engine.IsWorking())
                        {
                            MotorManager.LaunchMotorIngnition();
                            engineworking = !engineworking;
                        }

                        MotorManager.ControlTransmissionSoundRatio(engine.Rpm(), gearbox.Gear());
                        MotorManager.ControlCrankshaftSoundRatio(vehicleQuery.VehicleRigidbody.SpeedInKilometersPerHour());

                        // A running engine ends any ignition loop still playing from the key and
                        // clears holdingkey, so a later key turn can start a new loop.
                        MotorManager.overlooped = true;
                        MotorManager.EndIgnitionLoop();
                        holdingkey = false;

                        // A negative gear counts as reverse and turns the backwards beep on; gear
                        // 0 or above turns it off.
                        if (gearbox.Gear() < 0)
                        {
                            MotorManager.ActivateBackWardsBeep();
                        }
                        else
                        {
                            MotorManager.DeactivateBackWardsBeep();
                        }

                        vehicleInput.RetarderPosition();

                        // The parking beep follows the perception controller's relative distance
                        // only while its parking sensor is active.
                        if (ObjectUtil.IsNotNull(CabinManager) && ObjectUtil.IsNotNull(perceptionController))
                        {
                            if (perceptionController.IsParkingSensorActivated)
                            {
                                CabinManager.PlayParkingBeep(perceptionController.RelativeDistanceDetectedInParkingSensor);
                            }
                            else
                            {
                                CabinManager.StopParkingBeep();
                            }
                        }

                    }
                    else
                    {
                        // On the on-to-off edge the shutdown sound plays once, the engine sound is
                        // turned off and any reverse beep stops.
                        if (engineworking != engine.IsWorking())
                        {
                            MotorManager.LaunchMotorShutDown();
                            engineworking = !engineworking;
                            MotorManager.TurnEngine(false);
                            MotorManager.DeactivateBackWardsBeep();
                        }

                        MotorManager.overlooped = false;

                        // With the key at state 0 or above and the start-off button not held, the
                        // alarm plays once. For example, the first such frame plays it and sets
                        // lastkeyon; later frames skip it until the key leaves this range.
                        if (vehicleInput.KeyState() >= 0 && !inputService.GetButton(ControlMappingTypes.KEYSTARTOFF))
                        {
                            keyon = true;
                            if (keyon != lastkeyon && !lastkeyon)
                            {
                                CabinManager.PlayCabinAlarm();
                            }
                            lastkeyon = true;
                        }
                        else
                        {
                            CabinManager.StopCabinAlarm();
                            keyon = false;
                            lastkeyon = false;
                        }


                        // Key state 1 silences the alarm and starts the ignition loop coroutine
                        // only on the first frame it is held. Any other state ends the loop.
                        if (vehicleInput.KeyState() == 1)
                        {
                            CabinManager.StopCabinAlarm();
                            if (!holdingkey)
                            {
                                StartCoroutine(MotorManager.startIgnitionLoop());
                            }

                            holdingkey = true;
                        }
                        else
                        {
                            MotorManager.EndIgnitionLoop();
                            holdingkey = false;
                        }

                        // With the engine off, any parking beep is stopped.
                        if (ObjectUtil.IsNotNull(CabinManager))
                        {
                            CabinManager.StopParkingBeep();
                        }
                    }
                }

                //WHEEL TASKS
			    if(ObjectUtil.IsNotNull(WheelManager))
			    {
				    // The absolute speed is used so that reversing counts the same as driving
				    // forward; for example, -12 km/h drives the mixer as 12.
				    WheelManager.ControlAudioMixerVolume(Mathf.Abs(vehicleQuery.VehicleRigidbody.SpeedInKilometersPerHour()));
				    WheelManager.PlayGroundSound(vehicleQuery.Wheels.WheelStates());
			    }

                //INTERIOR TASKS
			    if(ObjectUtil.IsNotNull(CabinManager))
			    {
				    // The cabin mixer volume follows the same absolute speed as the wheels.
				    CabinManager.ControlAudioMixerVolume(Mathf.Abs(vehicleQuery.VehicleRigidbody.SpeedInKilometersPerHour()));
			    }


			}
		}
        /// <summary>
        /// Load all the required assets
        /// </summary>
        /// <returns>IEnumerator</returns>
        private IEnumerator LoadAsync()
        {
            // Polls once per frame until both the asset bundles and the vehicle report ready,
            // because OnLoad reads engine and vehicle values.
            while (!bundleService.IsServiceReady || !vehicleQuery.IsReady())
            {
                yield return null;
            }

            OnLoad(MotorMixer);
        }
        
		/// <summary>
		/// Called once the bundle service and the vehicle are ready.
		/// Creates the audio managers and applies the current signal and wiper states.
		/// </summary>
		/// <param name="obj">Motor mixer.</param>
		private void OnLoad(UnityEngine.Object obj)
		{
			// The rpm range and the top speed are read here rather than at initialisation, since
			// the vehicle is only known to be ready at this point.
			MAXrpm = engine.MaxRpm;
			IDLErmp = engine.IdleRpm;
			MaxVel = vehicleQuery.MaxSpeedInKilometersPerHour();
			MotorMixer = (AudioMixer)obj;

		    // Matching uses lowercase substrings, so any product model containing "st" or
		    // "prostruck" gets 16 gears, and every other model gets 7.
		    MaxGear = conf.GetStrValue("Configuration_ProductModel").ToLower().Contains("st") ||
		              conf.GetStrValue("Configuration_ProductModel").ToLower().Contains("prostruck")
		        ? 16
		        : 7;
		    // This is the inverse of the gear test: models that get 16 gears are not
		    // counter-clockwise, and all others are.
		    bool isCounterClockwise = !conf.GetStrValue("Configuration_ProductModel").ToLower().Contains("st") && !conf.GetStrValue("Configuration_ProductModel").ToLower().Contains("prostruck");

            // If a constructor throws, the managers built before it stay assigned, the later ones
            // stay null and AudioManagers is not set. The null checks elsewhere then skip the
            // missing managers.
            try {
				MotorManager = new MotorAudioManager(MotorMixer,IDLErmp,MAXrpm,MaxGear, isCounterClockwise, bundleService);
				CabinManager = new CabinAudioManager(CabinMixer, bundleService);
				WheelManager = new WheelAudioManager(WheelsMixer,bundleService,MaxVel);
                
				AudioManagers = new List<VehicleAudioManager> {MotorManager,CabinManager,WheelManager};

				// Every manager starts in interior listening mode.
				foreach(VehicleAudioManager a in AudioManagers)
				{
					a.HearSoundFromExterior(false);
				}
            }
			catch (Exception exception){
				// The failure is reported with the exception message and logged, but OnLoad goes
				// on to apply signal and wiper states.
				string message = "VehicleAudioService: AudioManagers Creation failed";
				if (OnServiceFailed != null) {
					OnServiceFailed.Invoke(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_START_IN_SCENE_DEPENDENCY, message+"\n"+exception.Message);
				}
				logger.LogError(logTag,message);
			}
            // The current light states are read straight away, because the change subscriptions
            // only fire on later changes.
            if (ObjectUtil.IsNotNull(dataBus))
            {
                HandleWarning(dataBus.Read(DataBusKey.WarningLights));
                HandleLeftBlinkerLights(dataBus.Read(DataBusKey.LeftBlinkerLights));
                HandleRightBlinkerLights(dataBus.Read(DataBusKey.RightBlinkerLights));
            }

			// A wiper status above 0 with an animator present means the wipers are already
			// running, so their sound starts to match.
			if (ObjectUtil.IsNotNull(wiperManager)){
				if (wiperManager.GetWiperStatus() > 0 && ObjectUtil.IsNotNull(wiperManager.GetMainAnimator()))
                {
                
					OnWiper(wiperManager.GetMainAnimator());
				}
			}

            // NotifyReady is reached only through HandleAudioDescriptors, so IsServiceReady is set
            // only when descriptors were queued before this point.
            if (ObjectUtil.IsNotNull(Descriptors))
            {
                StartCoroutine(HandleAudioDescriptors());
            }
		}

        /// <summary>
        /// Notify the service is Ready and fire the event
        /// </summary>
		private void NotifyReady()
		{
			// The vehicle is checked again here. Only a ready vehicle makes the service ready and
			// raises OnServiceReady; otherwise the service stays not ready and OnServiceFailed is
			// raised.
			if (vehicleQuery.IsReady())
			{
			    IsServiceReady = true;
                if (ObjectUtil.IsNotNull(OnServiceReady))
                {
                    OnServiceReady.Invoke(this);
                }
				logger.Log (logTag,"VehicleAudioService Ready");

			} else
			{
                IsServiceReady = false;
                if (ObjectUtil.IsNotNull(OnServiceFailed))
                {
                    OnServiceFailed.Invoke(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_START_IN_SCENE_DEPENDENCY, "IVehicleQuery is not ready. Error initaliting in scene " + "VehicleAudioService");
                }
			}
		}

        /// <summary>
        /// Stops the cabin's hail and rain sounds, doing the same work as the disabled handler.
        /// </summary>
        private void HandleOnModifierEnabled(IModifierEnvironment environmentModifier)
	    {
	        if (ObjectUtil.IsNotNull(CabinManager))
	        {
	            CabinManager.StopHailSound();
	            CabinManager.StopRainSound();
	        }
	    }

	    /// <summary>
	    /// Stops the cabin's hail and rain sounds when an environment modifier is turned off.
	    /// </summary>
	    private void HandleOnModifierDisabled(IModifierEnvironment environmentModifier)
	    {
	        if (ObjectUtil.IsNotNull(CabinManager))
	        {
	            CabinManager.StopHailSound();
	            CabinManager.StopRainSound();
	        }
	    }

		/// <summary>
		/// Handles a vehicle collision.
		/// </summary>
		private void OnCollision(CollisionData collisionData)
		{
		}

		/// <summary>
		/// Raises the driving event.
		/// </summary>
		private void OnDriving(InputEventData obj)
		{
			// Switches every manager to interior listening; it relies on AudioManagers having been
			// built in OnLoad.
			foreach(var audiomanager in AudioManagers)
			{
				audiomanager.HearSoundFromExterior(false);
			}
		}

		/// <summary>
		/// Raises the external event.
		/// </summary>
		private void OnExternal(InputEventData obj)
		{
			// Switches every manager to exterior listening.
			foreach(var audiomanager in AudioManagers)
			{
				audiomanager.HearSoundFromExterior(true);
			}
		}

		/// <summary>
		/// Call to play the horn sound.
		/// </summary>
		/// <param name="obj">button event data</param>
		private void HornActive(InputEventData obj)
		{
			if (ObjectUtil.IsNotNull(CabinManager))
			{
				CabinManager.PlayHorn();
			}
		}

		/// <summary>
		/// Call to stop the horn sound.
		/// </summary>
		/// <param name="obj">button event data</param>
		private void HornInactive(InputEventData obj)
		{
			if (ObjectUtil.IsNotNull(CabinManager))
			{
				CabinManager.StopHorn();
			}
		}

		/// <summary>
		/// Plays the bus intermediate bell sound
		/// </summary>
		/// <param name="obj"></param>
		private void OnBusBell(InputEventData obj)
		{
			// The bell plays only on vehicles whose static info identifies them as a bus.
			if (ObjectUtil.IsNotNull(CabinManager) && vehicleService.StaticInfo.IsBus())
			{
				CabinManager.PlayBusBell();
			}
		}

		private void OnWiper(Animator animation)
		{
			if (ObjectUtil.IsNotNull(CabinManager))
			{
				CabinManager.PlayWipers(animation);
			}
		}

		private void OnStopWiper()
		{
			if (ObjectUtil.IsNotNull(CabinManager))
			{
				CabinManager.StopWipers();
			}
		}

		/// <summary>
		/// On Speed limiter alarm.
		/// </summary>
		private void OnSpeedLimiter()
		{
			if (ObjectUtil.IsNotNull(CabinManager))
			{
				CabinManager.PlaySpeedAlarmSound();
			}
		}

		/// <summary>
		/// Call to change the active warning state.
		/// </summary>
		/// <param name="data">data bus value</param>
		private void HandleWarning(DataBusObject data)
		{
			if (ObjectUtil.IsNotNull(data))
			{
                // A value is applied only when the object's Id matches this handler's key;
                // otherwise the previous flag is kept.
                activewarning = data.Id.Equals(DataBusKey.WarningLights)? (bool)data.Value : activewarning;

				if (ObjectUtil.IsNotNull(CabinManager))
				{
					// For example, with the warning off but the left blinker on, ActiveSignal
					// still receives true.
					CabinManager.ActiveSignal(activewarning || activeleftblink || activerightblink);
				}
			}
        }

		/// <summary>
		/// Call to change the left blinker state.
		/// </summary>
		/// <param name="data">data bus value</param>
		private void HandleLeftBlinkerLights(DataBusObject data)
        {
			if (ObjectUtil.IsNotNull(data))
            {
                // This handler updates only the left flag but sends the combined state of all
                // three signals.
                activeleftblink = data.Id.Equals(DataBusKey.LeftBlinkerLights)? (bool)data.Value : activeleftblink;

				if (ObjectUtil.IsNotNull(CabinManager))
				{
					CabinManager.ActiveSignal(activewarning || activeleftblink || activerightblink);
				}
			}
        }

		/// <summary>
		/// Call to change the right blinker state.
		/// </summary>
		/// <param name="data">data bus value</param>
		private void HandleRightBlinkerLights(DataBusObject data)
        {
			if (ObjectUtil.IsNotNull(data))
            {
                // This handler updates only the right flag but sends the combined state of all
                // three signals.
                activerightblink = data.Id.Equals(DataBusKey.RightBlinkerLights)? (bool)data.Value : activerightblink;

				if (ObjectUtil.IsNotNull(CabinManager))
				{
					CabinManager.ActiveSignal(activewarning || activeleftblink || activerightblink);
				}
			}
        }


        /// <summary>
        /// AddAudioDescriptor to the AudioServices. Used to add external SFX to the vehicle.
        /// </summary>
        /// <param name="AudioDescriptor">MotorAudioDescriptor or CabinAudioDescriptor instance. Holds the path of the asset to be loaded and replace the current SFX. Target parameter : (MotorAudioService, CabinAudioService)</param>
        public void AddAudioDescriptor(AudioDescriptor AudioDescriptor)
        {
            // Descriptors can be queued at any time before HandleAudioDescriptors runs; the list
            // is created on the first add.
            if (ObjectUtil.IsNull(Descriptors))
            {
                Descriptors = new List<AudioDescriptor>();
            }
            Descriptors.Add(AudioDescriptor);
        }

        /// <summary>
        /// Handles the audio descriptors given.
        /// </summary>
        /// <returns>IEnumerator.</returns>
        private IEnumerator HandleAudioDescriptors()
        {
            // One variable receives the result of every load in the loop below, and the loader's
            // callback writes it.
            UnityEngine.Object prefab = null;

            // Each descriptor is matched by type to a manager. That manager's own prefab name is
            // loaded from the bundle, and the prefab is handed to the manager when the load
            // returned one.
            foreach (AudioDescriptor Descriptor in Descriptors)
            {
                if (Descriptor is MotorAudioDescriptor)
                {
                    if (ObjectUtil.IsNotNull(MotorManager))
                    {
                        // Yielding on the nested coroutine waits for the load to finish before the
                        // prefab is checked.
                        yield return StartCoroutine(bundleService.LoadAssetAsync(MotorManager.GetPrefabName(), value => { prefab = value; }));
                        if (ObjectUtil.IsNotNull(prefab))
                        {
                            MotorManager.OnLoadFromBundle(prefab);
                        }
                    }
                }
                else
                {
                    if (Descriptor is CabinAudioDescriptor)
                    {
                        if (ObjectUtil.IsNotNull(CabinManager))
                        {
                            yield return
                                StartCoroutine(bundleService.LoadAssetAsync(CabinManager.GetPrefabName(), value => { prefab = value; }));
                            if (ObjectUtil.IsNotNull(prefab))
                            {
                                CabinManager.OnLoadFromBundle(prefab);
                            }
     
                        }
                    }
                    else
                    {
                        if (Descriptor is WheelAudioDescriptor)
                        {
                            if (ObjectUtil.IsNotNull(WheelManager))
                            {
                                yield return
                                    StartCoroutine(bundleService.LoadAssetAsync(WheelManager.GetPrefabName(), value => { prefab = value; }));
                                if (ObjectUtil.IsNotNull(prefab))
                                {
                                    WheelManager.OnLoadFromBundle(prefab);
                                }
                            }
                        }
                    }
                }

                // After a descriptor is handled, it receives the current prefab as a GameObject to
                // release its audio.
                if (ObjectUtil.IsNotNull(prefab))
                {
                    Descriptor.ReleaseAudio((GameObject)prefab);
                }

            }

            // The list is emptied once every descriptor has been processed, and only then is
            // readiness evaluated.
            Descriptors.Clear();
            NotifyReady();
        }

        private void CreateAudioDescriptors()
        {
            try
            {
                // Instantiates the vehicle's sound parts through the motor vehicle factory and
                // parents them under the main vehicle.
                var VehiclePart = vehicleFactoryService.MotorVehicleFactory.InstantiateSounds();
                vehicleService.MainVehicle.AddChild(VehiclePart.transform);
            }
            catch (Exception exception)
            {
                // The failure carries the full exception text and is logged without rethrowing, so
                // InitializeInScene continues.
                string message = "VehicleAudioService: Create AudioDescriptors failed";
                if (ObjectUtil.IsNotNull(OnServiceFailed))
                {
                    OnServiceFailed.Invoke(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_START_IN_SCENE_DEPENDENCY, message + "\n" + exception);
                }
                logger.LogError(logTag, message);
            }


        }
	}
}
