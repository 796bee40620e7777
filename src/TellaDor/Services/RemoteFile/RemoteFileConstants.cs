/*
 * Holds fixed names and paths for remote file transfers, and sorts downloaded file paths into a
 * replay path and a telemetry path by the file-name prefix each contains.
 */
using System;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.RemoteFile
{
    public class RemoteFileConstants
    {
        public static readonly string COPY_PATH = Application.dataPath + "/../Temp/";
        public static readonly string REPLAY_PATH = @"IP\Telemetry";
        public static readonly string REPLAY_PATH_REPLACE_KEY = "IP";
        public static readonly string REPLAY_FILE_BASE = "replay_";
        public static readonly string TELEMETRY_FILE_BASE = "telemetry_";
        public static readonly string LOCAL_DIRECTORY = "C:/";
        public static readonly string INFO_FILENAME = "Info.txt";
        public static readonly char INFO_SEPARATOR = ';';
    }

    public class RemoteFileDownloadPaths
    {
        public string ReplayPath { get; private set; }
        public string TelemetryPath { get; private set; }

        /// <summary>
        /// Both checks run, so a path containing both prefixes sets both properties. Each later
        /// match overwrites the earlier one, and a path with neither prefix changes nothing.
        /// </summary>
        public void AddPath(string s)
        {
            if (s.Contains(RemoteFileConstants.REPLAY_FILE_BASE))
                this.ReplayPath = s;
            if (s.Contains(RemoteFileConstants.TELEMETRY_FILE_BASE))
                this.TelemetryPath = s;
        }
    }
}
