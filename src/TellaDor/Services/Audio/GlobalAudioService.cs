/*
 * Implements IGlobalAudioService as thin pass-throughs to the Wwise AkSoundEngine and
 * AkBankManager, either unwrapping the id types or forwarding strings unchanged.
 * GlobalInitialization loads the bank named by the injected configuration's product model, marks
 * the service ready and raises OnServiceReady. Dispose stops all sounds and unloads the default
 * and configured banks.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;
using TellaDor.Configuration;

namespace TellaDor.Services.Audio
{
    public class GlobalAudioService : MonoBehaviour, IGlobalAudioService
    {

        [Inject]
		private IConfiguration _configuration;
		
        /// <summary>
        /// Dispose unloads this bank as well as the configured one.
        /// </summary>
        private AudioBankId defaultBank = AudioConstants.Bank.SMBSoundBank;

        public string ServiceName => GetType().Name;
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;


        /// <summary>
        /// Must run after injection, since it reads _configuration. IsServiceReady is set even when
        /// no bank is configured, and handlers subscribed after this call do not receive
        /// OnServiceReady.
        /// </summary>
        public void GlobalInitialization()
        {

            if (ObjectUtil.IsNotNull(_configuration.ProductModel.Audiobank)) {
                LoadBank(_configuration.ProductModel.Audiobank);
            }

            IsServiceReady = true;

            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady.Invoke(this);
            }
        }

        /// <summary>
        /// Stops everything before unloading the default bank and the bank loaded from
        /// configuration.
        /// </summary>
        public void Dispose()
        {

            AkSoundEngine.StopAll();
            UnloadBank(defaultBank);
            if (ObjectUtil.IsNotNull(_configuration.ProductModel.Audiobank)) {
                UnloadBank(_configuration.ProductModel.Audiobank);
            }
        }

        public void LoadBank(AudioBankId bank)
        {

            AkBankManager.LoadBank(bank.Id, false, false);
        }


        public void UnloadBank(AudioBankId bank)
        {

            AkBankManager.UnloadBank(bank.Id);
        }

        public void LoadBank(string bank)
        {

            AkBankManager.LoadBank(bank, false, false);
        }


        public void UnloadBank(string bank)
        {

            AkBankManager.UnloadBank(bank);
        }


        public PlayingAudioId PlayEvent(AudioID audio, GameObject obj)
        { 

            // The playing id is wrapped so callers can later pass it to StopEvent;
            // BaseAudioManager keeps these to stop them all on Finish.
            return new PlayingAudioId(AkSoundEngine.PostEvent(audio.Id, obj));
        }

        public PlayingAudioId PlayEvent(string audio, GameObject obj)
        {

            return new PlayingAudioId(AkSoundEngine.PostEvent(audio, obj));
        }

        public void StopEvent(PlayingAudioId id)
        {
        
            AkSoundEngine.StopPlayingID(id.Id);
        }

        public void SetState(AudioGroupID state)
        {

            // Group first, then Id; an AudioGroupID built from a name has both at 0, so only
            // id-constructed entries carry values here.
            AkSoundEngine.SetState(state.Group, state.Id);
        }


        public void SetState(string group, string state)
        {

            AkSoundEngine.SetState(group, state);
        }

        public void SetSwitch(AudioGroupID state, GameObject go)
        {

            AkSoundEngine.SetSwitch(state.Group, state.Id, go);
        }

        public void SetSwitch(string group, string state, GameObject go)
        {

            AkSoundEngine.SetSwitch(group, state, go);
        }


        public void SetValue(AudioID variable, float value)
        {

            // Sets the value globally; the overloads taking a GameObject scope it to that object.
            AkSoundEngine.SetRTPCValue(variable.Id, value);
        }


        public void SetValue(AudioID variable, float value, GameObject go)
        {

            AkSoundEngine.SetRTPCValue(variable.Id, value, go);
        }


        public void SetValue(string variable, float value)
        {

            AkSoundEngine.SetRTPCValue(variable, value);
        }
       

        public void SetValue(string variable, float value, GameObject go)
        {

            AkSoundEngine.SetRTPCValue(variable, value, go);
        }

        public void SetAuxiliarySend(AudioGroupID auxiliary, float setValue, GameObject go)
        {

            // Builds a one-entry send list; the count argument 1 below matches the single entry
            // added.
            AkAuxSendArray array = new AkAuxSendArray();
            array.Add(auxiliary.Id, setValue);

            AkSoundEngine.SetGameObjectAuxSendValues(go, array, 1);
        }
  
    }
}
