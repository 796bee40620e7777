using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Services;
using TellaDor.Services.RemoteFile;
using TellaDor.Services.Replay;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The remote replay list and download: the remote file service indexes the replays of a
    /// simulator's telemetry folder (the simulator named by its address, here this machine) and
    /// copies a chosen session's files into the local copy folder.
    /// </summary>
    [Collection("Unity")]
    public class RemoteReplayTests
    {
        private const string ThisMachine = "127.0.0.1";

        private DiContainer container;
        private readonly List<string> errors = new List<string>();

        /// <summary>
        /// The global services up to the remote file service, started as the instructor's (STPI)
        /// or the trainee's (ST) start does; its errors are written down.
        /// </summary>
        private IRemoteFileService Start(bool isPI = true)
        {
            container = ProjectServices.StartUpTo(typeof(IRemoteFileService), isPI ? "STPI" : "ST");
            container.Resolve<ErrorGUIControlSignal>().Listen(errors.Add);
            return container.Resolve<IRemoteFileService>();
        }

        /// <summary>
        /// The telemetry folder of the simulator at <paramref name="ip"/>, emptied.
        /// </summary>
        private string RemoteFolder(string ip)
        {
            string folder = Path.GetFullPath(container.Resolve<RemoteFileManager>().GetDirectoryPath(ip));
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            return folder;
        }

        private void WriteReplay(string path, string student)
        {
            var top = new ReplayTopInformation
            {
                version = ReplayVersion.v0,
                header = new SessionInfo("01/02/2026", "10:30", student, "City", "Truck"),
                exercise = new ReplayExercise()
            };
            container.Resolve<ReplayFileManager>().WriteFile(path, top, new MemoryStream());
        }

        /// <summary>
        /// A file whose replay header cannot be read is left out of the list.
        /// </summary>
        [Fact]
        public void TheReplaysOfASimulatorAreListedFromItsTelemetryFolderAndASessionIsDownloaded()
        {
            IRemoteFileService service = Start();
            string folder = RemoteFolder(ThisMachine);
            WriteReplay(Path.Combine(folder, "replay_1234.rep"), "Ana");
            File.WriteAllText(Path.Combine(folder, "telemetry_1234.txt"), "telemetry");
            WriteReplay(Path.Combine(folder, "replay_5678.rep"), "Luis");
            File.WriteAllText(Path.Combine(folder, "replay_9999.rep"), "not a replay");

            bool reloaded = false;
            service.ReloadRemoteFolderInfo(ThisMachine, () => reloaded = true);
            UnityPlayer.Run(5);
            Assert.True(reloaded);

            List<SessionInfo> replays = service.GetAllRemoteReplays(ThisMachine).OrderBy(r => r.SessionId).ToList();
            Assert.Equal(new[] { "1234", "5678" }, replays.Select(r => r.SessionId));
            Assert.Equal("Ana", replays[0].StudentName);
            Assert.Equal("10:30", replays[0].Hour);
            Assert.Equal("Truck", replays[1].Vehicle);

            RemoteFileDownloadPaths paths = service.DownloadRemoteReplay(ThisMachine, "1234");
            Assert.Equal("telemetry", File.ReadAllText(paths.TelemetryPath));
            SessionInfo header;
            Assert.True(container.Resolve<ReplayFileManager>().ReadHeaderAndClose(paths.ReplayPath, out header));
            Assert.Equal("Ana", header.StudentName);
            Assert.Empty(errors);
        }

        /// <summary>
        /// Two simulators' lists reloaded at once: the shorter one ending first leaves the other's
        /// to end too.
        /// </summary>
        [Fact]
        public void TwoSimulatorsListsReloadedAtOnceAreBothIndexed()
        {
            const string OtherMachine = "127.0.0.2";
            IRemoteFileService service = Start();
            string other = RemoteFolder(OtherMachine);
            for (int i = 1; i <= 3; i++)
                WriteReplay(Path.Combine(other, "replay_" + i + ".rep"), "Ana");
            WriteReplay(Path.Combine(RemoteFolder(ThisMachine), "replay_9.rep"), "Luis");

            var reloaded = new List<string>();
            service.ReloadRemoteFolderInfo(OtherMachine, () => reloaded.Add(OtherMachine));
            service.ReloadRemoteFolderInfo(ThisMachine, () => reloaded.Add(ThisMachine));
            UnityPlayer.Run(10);

            Assert.Equal(new[] { ThisMachine, OtherMachine }, reloaded);
            Assert.Equal(3, service.GetAllRemoteReplays(OtherMachine).Count);
        }

        [Fact]
        public void ASimulatorFolderThatCannotBeReadGivesNoReplaysAndShowsTheError()
        {
            IRemoteFileService service = Start();

            Assert.Empty(service.GetAllRemoteReplays("unknown-simulator"));

            Assert.Single(errors);
        }

        /// <summary>
        /// The instructor station clears the downloads of an earlier run when it starts; other
        /// products leave them.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OnlyTheInstructorStationClearsEarlierDownloadsAtTheStart(bool isPI)
        {
            Directory.CreateDirectory(RemoteFileConstants.COPY_PATH);
            string earlier = Path.Combine(RemoteFileConstants.COPY_PATH, "replay_1.rep");
            File.WriteAllText(earlier, "earlier download");

            Start(isPI);

            Assert.Equal(!isPI, File.Exists(earlier));
        }
    }
}
