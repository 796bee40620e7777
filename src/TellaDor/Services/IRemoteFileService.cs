using System.Collections.Generic;
using UnityEngine.Networking;

namespace TellaDor.Services
{
    /// <summary>
    /// Global service that reads replays held in remote folders, each addressed by IP.
    /// </summary>
    public interface IRemoteFileService : IGlobalService
    {

        /// <summary>
        /// Get new replay info from the remote folder
        /// </summary>
        void ReloadRemoteFolderInfo(string ip, System.Action onInfoReloaded);


        /// <summary>
        /// Uses the folder info last loaded for this IP.
        /// </summary>
        List<SessionInfo> GetAllRemoteReplays(string ip);

        /// <summary>
        /// Download and push into the cache the remote replay
        /// </summary>
        RemoteFile.RemoteFileDownloadPaths DownloadRemoteReplay(string ip, string sid);
    }
}
