/*
 * Exposes replay folder operations as a global service. Each remote operation runs while logged on
 * to the remote folder path as the replay account through SimpleImpersonation. The service is
 * ready only once the forced rewrite of the local index, started in GlobalInitialization, calls
 * back.
 */
using System;
using System.Collections.Generic;
using SimpleImpersonation;
using Zenject;

namespace TellaDor.Services.RemoteFile
{
    public class RemoteFileService : IRemoteFileService, IGlobalService, IService
    {
        public string ServiceName { get; private set; } = typeof(RemoteFileService).ToString();
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        [Inject]
        private RemoteFileManager remoteFile;
        [Inject] private IContextService context;
        [Inject] TellaDor.Configuration.IConfiguration configuration;

        /// <summary>
        /// On the PI product model the copy folder is cleared first. The local index is always
        /// rewritten because force is true, so OnServiceReady fires from the index coroutine on a
        /// later frame, not during this call.
        /// </summary>
        public void GlobalInitialization()
        {
            if (configuration.ProductModel.IsPI)
            {
                remoteFile.DeleteAllDownloads();
            }

            remoteFile.WriteLocalFolderInfo(OnLocalFolderOverWritten, true);
        }

        public void ReloadRemoteFolderInfo(string ip, Action onInfoReloaded)
        {
            // The logon is held while the index write goes on in a coroutine on later frames, and
            // is released when that write's callback runs.
            var logon = Impersonation.LogonUser(remoteFile.GetDirectoryPath(ip), "ReplayUser", string.Empty, LogonType.NewCredentials);
            // If starting the write throws, its callback never runs. The logon is therefore
            // disposed here before the exception is rethrown.
            try
            {
                remoteFile.WriteRemoteFolderInfo(ip, () =>
                {
                    logon.Dispose();
                    onInfoReloaded?.Invoke();
                }, true);
            }
            catch
            {
                logon.Dispose();
                throw;
            }
        }


        /// <summary>
        /// Reads the remote index as it stands, without rewriting it. The logon lasts only while
        /// the file is read.
        /// </summary>
        public List<SessionInfo> GetAllRemoteReplays(string ip)
        {
            using (Impersonation.LogonUser(remoteFile.GetDirectoryPath(ip), "ReplayUser", string.Empty, LogonType.NewCredentials))
            {
                return remoteFile.GetRemoteFolderInfo(ip);
            }
        }


        /// <summary>
        /// The logon covers the whole copy, since the files are copied synchronously inside it.
        /// </summary>
        public RemoteFileDownloadPaths DownloadRemoteReplay(string ip, string sid)
        {
            using (Impersonation.LogonUser(remoteFile.GetDirectoryPath(ip), "ReplayUser", string.Empty, LogonType.NewCredentials))
            {
                return remoteFile.DownloadRemoteReplayFile(ip, sid);
            }
        }

        private void OnLocalFolderOverWritten()
        {
            IsServiceReady = true;
            OnServiceReady(this);
        }
    }
}
