using System.Collections;
using UnityEngine;


namespace TellaDor.Services
{
    /// <summary>
    /// Replayed
    /// </summary>
    public delegate void ReplayProgress(float replayIndexNormalized);

    /// <summary>
    /// Scene service that plays back a recorded session frame by frame.
    /// </summary>
    public interface ISceneReplayService : ISceneService
    {

        /// <summary>
        /// Reports playback position normalised to the 0 to 1 range.
        /// </summary>
        event ReplayProgress OnReplayProgress;

        SessionInfo CurrentReplayHeader
        {
            get;
        }
        
        /// <summary>
        /// Get the based 0 index of current replay
        /// </summary>
        int CurrentReplayIndex
        {
            get;
        }

        /// <summary>
        /// Get the based 0 index of last replay
        /// </summary>
        int LastReplayIndex
        {
            get;
        }

        /// <summary>
        /// Turns a time in the replay into a frame index.
        /// </summary>
        int TimeToIndex(float time);

        bool IsPlaying
        {
            get;
        }

        /// <summary>
        /// The time between consecutive replay frames.
        /// </summary>
        float ReplayStep
        {
            get;
        }

        /// <summary>
        /// Get the current replay time
        /// </summary>
        float CurrentReplayTime
        {
            get;
        }

        /// <summary>
        /// Get the replay duration
        /// </summary>
        float LastReplayTime
        {
            get;
        }

        /// <summary>
        /// Turns a 0 to 1 slider position into a replay time.
        /// </summary>
        float GetRealTimeCurrentPositionSlider(float normalizedTime);

        /// <summary>
        /// One overload starts from a frame index and the other from a normalised time.
        /// </summary>
        void StartReplay(int index);
        void StartReplay(float normalizedTime);
        void PauseReplay();
        void StopReplay();
        /// <summary>
        /// Takes a normalised time in the 0 to 1 range.
        /// </summary>
        void GoToIndex(float timeNormalized);

        /// <summary>
        /// Returns an IEnumerator, so it is meant to run as a Unity coroutine over several frames.
        /// </summary>
        IEnumerator CacheReplayFile();
        /// <summary>
        /// Search among all the spawn entities one by id
        /// </summary>
        GameObject GetReplayObjectById(int id);

        /// <summary>
        /// Get Percetage from the current index to the size of frames in the session - returns a value between 0 to 1
        /// </summary>
        float GetPercentageFromCurrentIndex();

        /// <Summary>
        /// Get Replay GameObject that contains the component T in hierarchy
        /// </Summary>
        T FindReplayObjectOfType<T>() where T : Object;
    }
}
