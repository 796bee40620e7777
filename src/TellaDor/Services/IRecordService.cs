using UnityEngine;


namespace TellaDor.Services
{
    /// <summary>
    /// Scene service that records a replay, which can then be saved with SaveReplayFile.
    /// </summary>
    public interface IRecordService : ISceneService
    {

        /// <summary>
        /// Get the current Record index
        /// </summary>
        int CurrentIndex
        {
            get;
        }


        /// <summary>
        /// Start the record
        /// </summary>
        void StartRecord();


        /// <summary>
        /// Stop the record
        /// </summary>
        void StopRecord();


        /// <summary>
        /// Save the recording file the specified filepath
        /// </summary>
        void SaveReplayFile(string path);

    }
}
