/*
 * Exercises SMKLogger writing to a temporary file. Each entry becomes a timestamped line tagged
 * with its level and its source, and is also handed once to the Unity ILogHandler set through
 * logHandler. ConsoleCopy records what reaches that handler, so the tests can compare it with the
 * file. Every test instance gets its own random file path, which Dispose deletes. Each test calls
 * UnityPlayer.Reset before building a logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TellaDor.Exceptions;
using TellaDor.Log;
using UnityEngine;
using Xunit;

namespace Simulator.Tests
{
    [Collection("Unity")]
    public class LogTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps one test's lines out of another's file, which matters
        /// because a later logger appends to an existing file.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), "simulator-log-" + Guid.NewGuid().ToString("N") + ".log");

        public void Dispose()
        {
            // File.Delete does not throw for a missing file in an existing folder, so disposal
            // also works for a test that never wrote.
            File.Delete(path);
        }

        private class ConsoleCopy : ILogHandler
        {
            public readonly List<string> Lines = new List<string>();

            public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
            {
                // Writes the level followed by the formatted text. The expected "Log
                // GlobalOrchestratorFromList: Initializing Global Services" shows that the logger
                // formats tag and message as "tag: message".
                Lines.Add(logType + " " + string.Format(format, args));
            }

            public void LogException(Exception exception, UnityEngine.Object context)
            {
                // Only the exception's message is kept, so the expected line carries no type name.
                Lines.Add("Exception " + exception.Message);
            }
        }

        [Fact]
        public void EntriesGoToTheFileAsTaggedLinesAndOnceToTheConsole()
        {
            UnityPlayer.Reset();
            ConsoleCopy console = new ConsoleCopy();
            SMKLogger logger = new SMKLogger(path) { logHandler = console };

            logger.Log("GlobalOrchestratorFromList", "Initializing Global Services");
            logger.LogWarning("RearviewService", "No mirror found");
            logger.LogException(new SMKException(30, 5, "Service [IGUIService] is not set in the map"));
            logger.CloseLogger();

            string[] lines = File.ReadAllLines(path);
            // Every file line starts with a bracketed date and time to the millisecond. Each
            // pattern is anchored at both ends, so nothing may come before the stamp or after the
            // message.
            const string time = @"^\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}\] ";
            Assert.Contains(lines, l => Regex.IsMatch(l, time + @"\[LOG\] \[GlobalOrchestratorFromList\] Initializing Global Services$"));
            Assert.Contains(lines, l => Regex.IsMatch(l, time + @"\[WARNING\] \[RearviewService\] No mirror found$"));
            // An exception is written at level EXCEPTION, with the exception's type name as its
            // tag and its message as the text.
            Assert.Contains(lines, l => Regex.IsMatch(l, time + @"\[EXCEPTION\] \[SMKException\] Service \[IGUIService\] is not set in the map$"));
            // Exact list equality proves that each entry reached the handler once, in order, and
            // that closing the logger added nothing to the handler.
            Assert.Equal(new[]
            {
                "Log GlobalOrchestratorFromList: Initializing Global Services",
                "Warning RearviewService: No mirror found",
                "Exception Service [IGUIService] is not set in the map"
            }, console.Lines);
        }

        [Fact]
        public void ClosingRecordsTheHardwareIdAndLaterEntriesAreAppended()
        {
            UnityPlayer.Reset();
            SMKLogger logger = new SMKLogger(path) { logHandler = new ConsoleCopy() };

            logger.Log("CheckSimAction", "Operation ValidateAction successfull");
            // The HWID set before closing is what the close line reports.
            logger.HWID = "0A1B2C3D4E5F6071";
            logger.CloseLogger();
            // An entry logged after CloseLogger must still reach the file, below the close line
            // rather than in a new file.
            logger.Log("ContextService", "After the check");
            logger.CloseLogger();

            List<string> lines = File.ReadAllLines(path).ToList();
            int before = lines.FindIndex(l => l.EndsWith("[CheckSimAction] Operation ValidateAction successfull"));
            int closed = lines.FindIndex(l => l.EndsWith("Log closed, HWID 0A1B2C3D4E5F6071"));
            int after = lines.FindIndex(l => l.EndsWith("[ContextService] After the check"));
            // FindIndex gives -1 for a missing line, so before >= 0 together with the strict order
            // means all three lines exist. The whole file is the failure message.
            Assert.True(before >= 0 && before < closed && closed < after, string.Join("\n", lines));
        }
    }
}
