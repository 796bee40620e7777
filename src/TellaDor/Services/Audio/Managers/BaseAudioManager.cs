/*
 * Base class for scene audio managers. Init runs the subclass's InitManager and then enables
 * Update, which forwards to UpdateManager each frame. Finish disables updates, stops every event
 * posted through this class's PlayEvent, then calls FinalizeManager. Subclasses override the three
 * hooks and post through the protected helpers so their sounds are tracked.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{

    public class BaseAudioManager : MonoBehaviour, ISceneAudioManager
    {

        [Inject]
        protected IGlobalAudioService globalAudioService;

        protected bool initialized = false;
        /// <summary>
        /// Grows with each tracked PlayEvent; entries are not removed when an event is stopped.
        /// </summary>
        private List<PlayingAudioId> playingAudios = new List<PlayingAudioId>();

        public enum CollisionMaterial
        {

            Concrete,
            Container,
            Shelving,
            Can,
            Box
        }


        protected virtual void InitManager()
        {

        }

        protected virtual void FinalizeManager()
        {

        }

        protected virtual void UpdateManager()
        {

        }

        public void Init()
        {

            InitManager();
            // Until Init, Update returns early, so UpdateManager never runs before InitManager.
            initialized = true;
        }

        public void Finish()
        {

            // Cleared first so no UpdateManager call runs after teardown.
            initialized = false;
            StopAllSounds();
            FinalizeManager();
        }

        void Update()
        {

            if (!initialized)
            {
                return;
            }

            UpdateManager();
        }

        protected PlayingAudioId PlayEvent(AudioID audioId, GameObject go)
        {

            PlayingAudioId playingId = globalAudioService.PlayEvent(audioId, go);
            playingAudios.Add(playingId);
            return playingId;
        }

        protected PlayingAudioId PlayEvent(string audioId, GameObject go)
        {

            PlayingAudioId playingId = globalAudioService.PlayEvent(audioId, go);
            playingAudios.Add(playingId);
            return playingId;
        }

        /// <summary>
        /// The id stays in playingAudios, so Finish passes it to StopEvent again.
        /// </summary>
        protected void StopEvent(PlayingAudioId audioId)
        {

            globalAudioService.StopEvent(audioId);
        }

        void StopAllSounds()
        {

            foreach (PlayingAudioId id in playingAudios)
            {

                globalAudioService.StopEvent(id);
            }
        }

    }
}
