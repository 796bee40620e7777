/*
 * A debug environment service that only marks itself ready: scene initialization rebuilds a fixed
 * list of four weather presets, sets the ready flag and raises OnServiceReady, while finalizing
 * and exercise end do nothing. The current daytime, weather, ambient, modifier and configuration
 * properties are not assigned anywhere in this code, and the modifier events are never raised
 * here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public partial class DebugEnvironmentService : IEnvironmentService
    {

        private Light sunLight;
        private bool _IsServiceReady;
        private List<DebugEnvironmentPreset> debugPresets;
        
        public DebugEnvironmentService()
        {
            
        }
        public event ServiceReady OnServiceReady;

        public string ServiceName => "IEnvironmentService";

        public bool IsServiceReady
        {
            get => _IsServiceReady;
            private set => _IsServiceReady = value;
        }

        public event ServiceInitializationFailed OnServiceFailed;
        public TDaytime CurrentDaytime { get; private set; }
        public TWeather CurrentWeather { get; private set; }

        public TIntensity CurrentIntensity { get; set; }

        public int CurrentIntensityLists { get; set; }

        public TAmbient CurrentAmbient { get; private set; }
        public List<IModifierEnvironment> ModifiersApplied { get; private set; }

        public event EnvironmentConfig OnEnvConfiguration;

        public IEnvironmentConfiguration EnvironmentConfig { get; private set; }
        
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            CreateEnvironmentPresets();
            // The flag is set before the event fires, so a handler reading IsServiceReady sees
            // true.
            IsServiceReady = true;
            
            if(ObjectUtil.IsNotNull(OnServiceReady))
                OnServiceReady(this);
        }

        public void FinalizeInScene()
        {
            
        }

        public void OnExerciseEndInScene()
        {
            
        }
        
         void CreateEnvironmentPresets()
        {
            // A new list is made on each call, so repeated scene initializations replace the
            // presets rather than adding more.
            debugPresets = new List<DebugEnvironmentPreset>();
            
            // Each preset pairs a weather with a float: SUNNY with 0, and RAINY with 0, 0.5 and 1.
            debugPresets.Add(new DebugEnvironmentPreset(TWeather.SUNNY, 0 ));
            debugPresets.Add(new DebugEnvironmentPreset(TWeather.RAINY, 0 ));
            debugPresets.Add(new DebugEnvironmentPreset(TWeather.RAINY, 0.5f ));
            debugPresets.Add(new DebugEnvironmentPreset(TWeather.RAINY, 1f));
        }

        public event ModifierChange OnModifierEnabled;
        public event ModifierChange OnModifierDisabled;
        public event ModifierValidate OnValidateFail;

        public EnvironmentSettings EnvironmentSettings { get; set; }
    }
}
