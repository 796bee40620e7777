/*
 * Plays weather ambience for the environment service's applied modifiers. InitManager builds a
 * table from modifier type to four switch entries indexed by intensity, subscribes to
 * OnModifierEnabled and applies the current weather at once. Each notification recomputes the
 * single active switch, then sets the Weather switch and posts Weather_On, or posts Weather_Off if
 * none applies. While a rain switch is current, UpdateManager rolls each frame for a Lightning
 * event.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services.EnvironmentService;
using System.Collections.Generic;

namespace TellaDor.Services.Audio.Managers
{
    public class EnvironmentAudioManager : BaseAudioManager
    {

        [Inject]
        private IEnvironmentService environmentService;

        /// <summary>
        /// Each list has four entries, indexed by (int)CurrentIntensity; index 0 is None_ for every
        /// modifier.
        /// </summary>
        private Dictionary<TModifiers, List<AudioGroupID>> environmentSwitchs;

        /// <summary>
        /// Null when no weather applies, which fails UpdateManager's rain check and skips
        /// lightning.
        /// </summary>
        private AudioGroupID currentGroup;
        
        protected override void InitManager() {

            // The table must exist before the first OnModifierEnabled call, since
            // GetCurrentEnvironment indexes it.
            InitEnvironmentSwitchs();
            environmentService.OnModifierEnabled += OnModifierEnabled;
            // The load has already applied the exercise's weather: it sounds from the start.
            OnModifierEnabled(null);
        }

        protected override void FinalizeManager() {

            // Posted directly on the global service, so it is not tracked and not affected by the
            // StopAllSounds that Finish ran just before.
            globalAudioService.PlayEvent(AudioConstants.Event.Weather_Off.Name, gameObject);
            environmentService.OnModifierEnabled -= OnModifierEnabled;           
            environmentSwitchs.Clear();
            environmentSwitchs = null;
        } 

        /// <summary>
        /// The argument is ignored, so the null call from InitManager works; the whole applied set
        /// is re-read on each call.
        /// </summary>
        void OnModifierEnabled(IModifierEnvironment environmentmodifier){

            AudioGroupID newNvironment = GetCurrentEnvironment();

            if (newNvironment == AudioConstants.Switch.None_) {
                currentGroup = null;

                globalAudioService.PlayEvent(AudioConstants.Event.Weather_Off.Name, gameObject);

            } else {
                currentGroup = newNvironment;

                // The switch (group "Weather", state e.g. "Rain_Low") is set before Weather_On so
                // the event starts on the right variant.
                globalAudioService.SetSwitch("Weather", newNvironment.Name.Substring("Weather_".Length), gameObject);
                globalAudioService.PlayEvent(AudioConstants.Event.Weather_On.Name, gameObject);
            }
        }


        protected override void UpdateManager() {

            if (currentGroup != AudioConstants.Switch.Weather_Rain_Low && currentGroup != AudioConstants.Switch.Weather_Rain_Mid && currentGroup != AudioConstants.Switch.Weather_Rain_High) {
                return;
            }

            // Random.Range(0, max) returns 0 to max-1, so the chance per frame is 1/max: Low 1 in
            // 10000, Mid 1 in 1000, High 1 in 200; at 60 frames per second, High averages one
            // strike every 200/60, about 3.3 seconds.
            if(RandomBool(currentGroup == AudioConstants.Switch.Weather_Rain_Mid? 1000 : currentGroup == AudioConstants.Switch.Weather_Rain_High? 200 : 10000)){

                PlayEvent(AudioConstants.Event.Lightning.Name, gameObject);
            }
        }

        AudioGroupID GetCurrentEnvironment(){
            
            AudioGroupID currentEnvironment = AudioConstants.Switch.None_;

            foreach (IModifierEnvironment modifier in environmentService.EnvironmentConfig.ModifiersApplied) {

                // The last applied modifier with a non-None entry wins: with RAINY then SNOW
                // applied at intensity 2, the result is Weather_Snow_Mid. A modifier type absent
                // from the table throws KeyNotFoundException, and an intensity outside 0 to 3
                // throws ArgumentOutOfRangeException.
                if(environmentSwitchs[modifier.ModifierType][(int)environmentService.EnvironmentConfig.CurrentIntensity] == AudioConstants.Switch.None_){
                    continue;
                }

                currentEnvironment = environmentSwitchs[modifier.ModifierType][(int)environmentService.EnvironmentConfig.CurrentIntensity];

            }

            return currentEnvironment;
        }

        void InitEnvironmentSwitchs() {

            environmentSwitchs = new Dictionary<TModifiers, List<AudioGroupID>>();

            // One list instance shared by every modifier that has no weather sound.
            List<AudioGroupID> noneList = new List<AudioGroupID>() { AudioConstants.Switch.None_, AudioConstants.Switch.None_, AudioConstants.Switch.None_, AudioConstants.Switch.None_ };

            environmentSwitchs.Add(TModifiers.AMBIENT , noneList);
            environmentSwitchs.Add(TModifiers.RAINY , new List<AudioGroupID>(){AudioConstants.Switch.None_, AudioConstants.Switch.Weather_Rain_Low, AudioConstants.Switch.Weather_Rain_Mid, AudioConstants.Switch.Weather_Rain_High });
            environmentSwitchs.Add(TModifiers.ICY , noneList);
            environmentSwitchs.Add(TModifiers.HAIL , new List<AudioGroupID>(){AudioConstants.Switch.None_, AudioConstants.Switch.Weather_Hail_Low, AudioConstants.Switch.Weather_Hail_Mid, AudioConstants.Switch.Weather_Hail_Hgh });
            environmentSwitchs.Add(TModifiers.FOG , noneList);
            environmentSwitchs.Add(TModifiers.WIND , noneList);
            environmentSwitchs.Add(TModifiers.AQUAPLANNING , noneList);
            environmentSwitchs.Add(TModifiers.OIL , noneList);
            environmentSwitchs.Add(TModifiers.DEGRADED_ASPHALT , noneList);
            environmentSwitchs.Add(TModifiers.SNOW , new List<AudioGroupID>(){AudioConstants.Switch.None_, AudioConstants.Switch.Weather_Snow_Low , AudioConstants.Switch.Weather_Snow_Mid , AudioConstants.Switch.Weather_Snow_High } );
        }

        bool RandomBool(int max){
            // True only when the draw lands on 1.
            return (UnityEngine.Random.Range(0, max) == 1);
        }
    }
}
