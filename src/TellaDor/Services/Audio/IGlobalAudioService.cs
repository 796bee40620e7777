/*
 * Global audio contract that loads and unloads banks and plays events on a GameObject. Each event
 * returns a handle for stopping it. States, switches, parameter values and auxiliary sends can be
 * set globally or per GameObject, by typed id or by plain string name.
 */
using TellaDor.Services.Audio;
using UnityEngine;

namespace TellaDor.Services.Audio
{
    public interface IGlobalAudioService : IGlobalService
    {

        /// <summary>
        /// Load an Audio Bank
        /// </summary>
        /// <param name="bank"></param>
        void LoadBank(AudioBankId bank);

        /// <summary>
        /// Unload an Audio Bank
        /// </summary>
        /// <param name="bank"></param>
        void UnloadBank(AudioBankId bank);

        /// <summary>
        /// StopEvent takes the PlayingAudioId returned by these overloads.
        /// </summary>
        PlayingAudioId PlayEvent(AudioID audio, GameObject obj);
        PlayingAudioId PlayEvent(string audio, GameObject obj);
        void StopEvent(PlayingAudioId audio);
        void SetState(AudioGroupID state);
        void SetState(string group, string state);
        void SetSwitch(AudioGroupID state, GameObject go);
        void SetSwitch(string group, string state, GameObject go);
        void SetValue(AudioID variable, float value);
        void SetValue(AudioID variable, float value, GameObject go);
        void SetValue(string variable, float value);
        void SetValue(string variable, float value, GameObject go);

        void SetAuxiliarySend(AudioGroupID auxiliary, float setValue, GameObject go);
    }
}
