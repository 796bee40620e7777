/*
 * Scene service that plays voice locution files, optionally with a completion callback, and stops
 * them by file name.
 */
using System;

namespace TellaDor.Services
{
    public interface IAudioService : ISceneService
    {
        void PlayVoiceLocution(string file);

        void PlayVoiceLocution(string file, Action onLocutionPlayed);

        void StopVoiceLocution(string file);
    }
}
