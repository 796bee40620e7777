/*
 * Reflects which environment effects are active by setting the visual state of one button per
 * effect: fog, aquaplaning, oil, degraded asphalt and dust cloud. The first four arrive through
 * the environment service's enabled and disabled modifier events and are told apart by runtime
 * type; dust cloud arrives through its own event, which carries an enabled flag. Handlers are
 * attached in InitializeComponent, attached again in OnEnable and detached in OnDisable.
 */
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_WeatherModifiers : InstructorHComponent
    {
        /// <summary>
        /// Set in InitializeComponent; OnEnable treats a null value as not yet initialized.
        /// </summary>
        private HDES_PI_WeatherModifiers weatherModifiersDescriptor;
    
        /// <summary>
        /// Filled by Zenject field injection; both services must be present before
        /// InitializeComponent or OnEnable subscribe.
        /// </summary>
        [Inject]
        private IEnvironmentService environmentService;
        [Inject]
        private IEnvironmentComponents _environmentComponents;
    
    
        public override void ShowComponent (object screenData)
        {
            base.ShowComponent(screenData);
        }
    
        public override void InitializeComponent (IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            weatherModifiersDescriptor = (HDES_PI_WeatherModifiers) descriptor;

            // Subscriptions are made here, removed in OnDisable and restored in OnEnable.
            environmentService.OnModifierEnabled-=OnEnvironmentModifierEnabled;
            environmentService.OnModifierDisabled-=OnEnvironmentModifierDisabled;
            _environmentComponents.DustCloudEnvironment.OnEnvEvent -= OnEnvironmentEvent;
            // Removing before adding keeps one handler per event, since removing a handler that is
            // not attached does nothing; without it a repeated initialization or a following
            // OnEnable would run each handler more than once per event.
            environmentService.OnModifierEnabled+=OnEnvironmentModifierEnabled;
            environmentService.OnModifierDisabled+=OnEnvironmentModifierDisabled;

            _environmentComponents.DustCloudEnvironment.OnEnvEvent += OnEnvironmentEvent;
        }

        private void OnEnvironmentEvent(IEnvironmentEvent environmentEvent, bool isEnabled)
        {
            // The type check filters the event source, so only dust cloud events change the dust
            // cloud button.
            if (environmentEvent is DustCloudEnvironment) {
                ToggleVisualActivation(weatherModifiersDescriptor.DustCloudButton, isEnabled);
            }
        }
    
        private void OnEnvironmentModifierEnabled (IModifierEnvironment environmentModifier)
        {
            // Modifiers of any other type are ignored, leaving every button as it was.
            if (environmentModifier is FogModifier)
            {
                ToggleVisualActivation( weatherModifiersDescriptor.FogButton, true);
            } 
            else if (environmentModifier is AquaplaningModifier)
            {
                ToggleVisualActivation( weatherModifiersDescriptor.AquaplaningButton, true);
            }
            else if(environmentModifier is OilModifier)
            {
                ToggleVisualActivation( weatherModifiersDescriptor.OilButton, true);
            }
            else if (environmentModifier is DegradedAsphaltModifier)
            {
                ToggleVisualActivation( weatherModifiersDescriptor.DegradedAsphaltButton, true);
            }
        }
    
        private void OnEnvironmentModifierDisabled (IModifierEnvironment environmentModifier)
        {
            if (environmentModifier is FogModifier)
            {
                ToggleVisualActivation( weatherModifiersDescriptor.FogButton, false);
            }
            else if (environmentModifier is AquaplaningModifier)
            {
                ToggleVisualActivation( weatherModifiersDescriptor.AquaplaningButton, false);
                // Aquaplaning and oil buttons also carry an HCOM_PI_Value component whose
                // scheduled message is cancelled when the effect ends; GetComponent must find that
                // component on the button.
                weatherModifiersDescriptor.AquaplaningButton.GetComponent<HCOM_PI_Value>().CancelScheduledMessage();
            }
            else if(environmentModifier is OilModifier)
            {
                ToggleVisualActivation( weatherModifiersDescriptor.OilButton, false);
                weatherModifiersDescriptor.OilButton.GetComponent<HCOM_PI_Value>().CancelScheduledMessage();
            }
            else if (environmentModifier is DegradedAsphaltModifier)
            {
                ToggleVisualActivation( weatherModifiersDescriptor.DegradedAsphaltButton, false);
            }
        }

        private void OnEnable()
        {
            // Before InitializeComponent there is no descriptor for the handlers to use, so
            // subscribing waits; InitializeComponent subscribes by itself.
            if (weatherModifiersDescriptor == null) return;
            environmentService.OnModifierEnabled-= OnEnvironmentModifierEnabled;
            environmentService.OnModifierDisabled-=OnEnvironmentModifierDisabled;
            _environmentComponents.DustCloudEnvironment.OnEnvEvent -= OnEnvironmentEvent;
            environmentService.OnModifierEnabled+= OnEnvironmentModifierEnabled;
            environmentService.OnModifierDisabled+=OnEnvironmentModifierDisabled;
            _environmentComponents.DustCloudEnvironment.OnEnvEvent += OnEnvironmentEvent;
        }

        /// <summary>
        /// While disabled no button updates are received, and OnEnable only resubscribes, so
        /// changes missed in that time are not shown until the next event.
        /// </summary>
        private void OnDisable()
        {
            environmentService.OnModifierEnabled-= OnEnvironmentModifierEnabled;
            environmentService.OnModifierDisabled-=OnEnvironmentModifierDisabled;
            _environmentComponents.DustCloudEnvironment.OnEnvEvent -= OnEnvironmentEvent;
        }
    }
}
