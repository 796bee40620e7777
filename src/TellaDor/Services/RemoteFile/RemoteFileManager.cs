/*
 * Lists, indexes and copies replay files in a replay folder that is either local or on a remote
 * machine addressed by IP. Every folder path comes from GetDirectoryPath, and every listing goes
 * through GetFiles, which matches file names by substring. The index is a text file written by a
 * coroutine, with one separator-joined line for each readable replay header. GetRemoteFolderInfo
 * parses that file back into SessionInfo entries, so the field order written and the order read
 * must stay the same. Downloads copy matching files into a fixed copy folder, and
 * DeleteAllDownloads empties that folder of replay and telemetry files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zenject;
using TellaDor.Services.Replay;

namespace TellaDor.Services.RemoteFile
{
    public class RemoteFileManager
    {
        [Inject] private ReplayFileManager replayFile;
        [Inject] private ICoroutineService coroutineService;
        [Inject] private IGUIService guiService;
        [Inject] private ILocalizationService localizationService;
        [Inject] ErrorGUIControlSignal _errorGuiControlSignal;

        /// <summary>
        /// Number of index-writing coroutines started and not yet finished. Local and remote writes
        /// share this count, and it is clamped back to zero when the last one ends.
        /// </summary>
        private int runningFolderInfoWrites;

        public List<FileInfo> GetLocalReplayFiles()
        {
            return GetRemoteReplayFiles(RemoteFileConstants.LOCAL_DIRECTORY);
        }

        public List<FileInfo> GetRemoteReplayFiles(string ip)
        {
            return GetFiles(GetDirectoryInfo(ip), RemoteFileConstants.REPLAY_FILE_BASE);
        }

        public RemoteFileDownloadPaths DownloadLocalReplayFile(string sid)
        {
            return DownloadRemoteReplayFile(RemoteFileConstants.LOCAL_DIRECTORY, sid);
        }

        /// <summary>
        /// Copies every file in the folder whose name contains sid anywhere into the copy folder,
        /// and returns the copy paths. A copy that is already there is kept rather than
        /// overwritten, but its path is still returned. When nothing matches, the result holds no
        /// paths.
        /// </summary>
        public RemoteFileDownloadPaths DownloadRemoteReplayFile(string ip, string sid)
        {
            RemoteFileDownloadPaths tempPathsHandler = new RemoteFileDownloadPaths();
            List<FileInfo> fileToDownloadInfos = GetFiles(GetDirectoryInfo(ip), sid);
            Directory.CreateDirectory(RemoteFileConstants.COPY_PATH);

            foreach (FileInfo file in fileToDownloadInfos)
            {
                // The file name is appended to COPY_PATH directly, with no separator added between
                // them.
                string copyPath = RemoteFileConstants.COPY_PATH + file.Name;

                if (!File.Exists(copyPath))
                {
                    file.CopyTo(copyPath);
                }

                tempPathsHandler.AddPath(copyPath);
            }

            return tempPathsHandler;
        }

        /// <summary>
        /// Clears the copy folder of replay and telemetry files only; other files there are left
        /// alone. The copy folder is created when missing, here and before a download.
        /// </summary>
        public void DeleteAllDownloads()
        {
            DirectoryInfo info = Directory.CreateDirectory(RemoteFileConstants.COPY_PATH);
            List<FileInfo> files = GetFiles(info, RemoteFileConstants.REPLAY_FILE_BASE);

            files.AddRange(GetFiles(info, RemoteFileConstants.TELEMETRY_FILE_BASE));

            foreach (FileInfo file in files)
            {
                file.Delete();
            }
        }

        public void WriteLocalFolderInfo(Action onRemoteFolderWritten, bool force)
        {
            WriteRemoteFolderInfo(RemoteFileConstants.LOCAL_DIRECTORY, onRemoteFolderWritten, force);
        }

        /// <summary>
        /// Unless force is set, an index that already yields at least one entry counts as written,
        /// and the callback runs at once, before this method returns. Otherwise the callback runs
        /// later, from the coroutine, after the index file has been rewritten.
        /// </summary>
        public void WriteRemoteFolderInfo(string ip, Action onRemoteFolderWritten, bool force)
        {
            if (!force && GetRemoteFolderInfo(ip).Count > 0)
            {
                onRemoteFolderWritten();
                return;
            }

            runningFolderInfoWrites++;
            coroutineService.StartCoroutine(this, WriteFolderInfoAsync(ip, onRemoteFolderWritten));
        }

        /// <summary>
        /// Rewrites the index file from scratch, because a StreamWriter opened on a path replaces
        /// its contents. A replay whose header can't be read gets no line. The coroutine yields one
        /// frame after each written line and one more after the file is closed.
        /// </summary>
        private IEnumerator<float> WriteFolderInfoAsync(string ip, Action onFolderInfoWritten)
        {
            List<FileInfo> files = GetRemoteReplayFiles(ip);
            using (StreamWriter file = new StreamWriter(GetDirectoryPath(ip) + "/" + RemoteFileConstants.INFO_FILENAME))
            {
                int count = files.Count;
                for (int i = 0; i < count; i++)
                {
                    SessionInfo header = new SessionInfo();

                    if (!replayFile.ReadHeaderAndClose(files[i].FullName, out header))
                    {
                        continue;
                    }

                    // Fields are written in this order: session id, date, hour, student name,
                    // scenery, vehicle. GetRemoteFolderInfo reads them back by position in the
                    // same order.
                    file.WriteLine($"{GetSessionID(files[i].Name)}{RemoteFileConstants.INFO_SEPARATOR}{header.Date}{RemoteFileConstants.INFO_SEPARATOR}{header.Hour}{RemoteFileConstants.INFO_SEPARATOR}{header.StudentName}{RemoteFileConstants.INFO_SEPARATOR}{header.Scenery}{RemoteFileConstants.INFO_SEPARATOR}{header.Vehicle}");

                    yield return CoroutineUtils.WaitForTheNextFrame();
                }
            }

            yield return CoroutineUtils.WaitForTheNextFrame();

            // Once no other index write is still running, stops every coroutine this manager
            // started.
            runningFolderInfoWrites--;
            if (runningFolderInfoWrites <= 0)
            {
                runningFolderInfoWrites = 0;
                coroutineService.StopAllCoroutines(this);
            }

            onFolderInfoWritten();
        }

        public List<SessionInfo> GetLocalFolderInfo()
        {
            return GetRemoteFolderInfo(RemoteFileConstants.LOCAL_DIRECTORY);
        }

        /// <summary>
        /// Reads every file whose name contains INFO_FILENAME and turns each line into a
        /// SessionInfo built from its first six separator-split fields. A line with fewer than six
        /// fields throws IndexOutOfRangeException, and extra fields are ignored. A folder with no
        /// index gives an empty list.
        /// </summary>
        public List<SessionInfo> GetRemoteFolderInfo(string ip)
        {
            List<SessionInfo> infos = new List<SessionInfo>();

            foreach (FileInfo file in GetFiles(GetDirectoryInfo(ip), RemoteFileConstants.INFO_FILENAME))
            {
                using (StreamReader reader = new StreamReader(file.FullName))
                {
                    while (!reader.EndOfStream)
                    {
                        string[] info = reader.ReadLine().Split(RemoteFileConstants.INFO_SEPARATOR);

                        infos.Add(new SessionInfo(info[0], info[1], info[2], info[3], info[4], info[5]));
                    }
                }
            }

            return infos;
        }

        /// <summary>
        /// Creates the folder only when its path contains the local directory marker. A missing
        /// remote folder is left alone, and GetFiles then reports the failure through the error
        /// signal.
        /// </summary>
        private DirectoryInfo GetDirectoryInfo(string ip)
        {
            string path = GetDirectoryPath(ip);

            if (!Directory.Exists(path) && path.Contains(RemoteFileConstants.LOCAL_DIRECTORY))
            {
                Directory.CreateDirectory(path);
            }

            return new DirectoryInfo(path);
        }

        /// <summary>
        /// Puts ip into REPLAY_PATH in place of the replace key. An ip that doesn't contain the
        /// local directory marker gets a leading double backslash, which makes the result a UNC
        /// network path.
        /// </summary>
        public string GetDirectoryPath(string ip)
        {
            string path = RemoteFileConstants.REPLAY_PATH.Replace(RemoteFileConstants.REPLAY_PATH_REPLACE_KEY, ip);

            if (!ip.Contains(RemoteFileConstants.LOCAL_DIRECTORY))
            {
                path = @"\\" + path;
            }

            return path;
        }

        /// <summary>
        /// Wraps filter in wildcards so it matches anywhere in a file name: filter "abc" becomes
        /// "*abc*". An IOException, including DirectoryNotFoundException for a missing folder, is
        /// shown through the error signal and gives an empty list. Other exceptions pass to the
        /// caller.
        /// </summary>
        private List<FileInfo> GetFiles(DirectoryInfo info, string filter)
        {
            filter = "*" + filter + "*";

            List<FileInfo> files = new List<FileInfo>();

            try
            {
                files = info.GetFiles(filter).ToList();
            }
            catch(IOException e) 
            {
                _errorGuiControlSignal.Fire(e.Message);
            }

            return files;
        }

        /// <summary>
        /// Returns the text between the first underscore and the first dot. For "ab_1234.dat",
        /// idStart is 3 and the dot is at 7, so the length is 4 and the result is "1234". With no
        /// underscore, idStart is 0.
        /// </summary>
        public static string GetSessionID(string name)
        {
            int idStart = name.IndexOf("_") + 1;
            int idLength = name.IndexOf(".") - idStart;

            return name.Substring(idStart, idLength);
        }
    }
}
