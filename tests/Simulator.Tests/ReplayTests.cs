using System;
using System.Collections.Generic;
using System.IO;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.Replay;
using UnityEngine;
using Xunit;
using Zenject;
using static Simulator.Tests.GuiServiceTests;

namespace Simulator.Tests
{
    /// <summary>
    /// Recording and replay: the record service records the objects with a ReplayIdentity over the
    /// fixed steps and writes the replay file; the replay plugin opens it and the replay service
    /// spawns the recorded objects and plays them back.
    /// </summary>
    [Collection("Unity")]
    public class ReplayTests
    {
        private DiContainer container;
        private LoadComplete loadComplete;
        private readonly Dictionary<string, object> contextVariables = new Dictionary<string, object>();
        private readonly List<GameObject> spawned = new List<GameObject>();
        private readonly string replayPath = Path.Combine(Path.GetTempPath(), "replay_" + Guid.NewGuid().ToString("N") + ".rep");

        private void Bind()
        {
            UnityPlayer.Reset();
            Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
            UnityPlayer.FrameDeltaTime = Time.fixedDeltaTime;

            var template = new ExerciseTemplate("T1", "Template", "Template description");
            container = new DiContainer();
            container.Bind<ServiceHelper>().AsSingle();
            container.Bind<ReplayFileManager>().AsSingle();
            container.Bind<ReplayRegisteredAssetsManager>().AsSingle();
            container.Bind<IConfiguration>().FromInstance(Fake<IConfiguration>.With(
                ("get_ExerciseTemplatesDB", a => new Dictionary<string, ExerciseTemplate> { { "T1", template } })));
            container.Bind<IContextService>().FromInstance(Fake<IContextService>.With(
                ("get_CurrentExerciseParameteres", a => new Dictionary<string, string> { { "SCENARIO", "City" }, { "VEHICLE_TYPE", "Truck" } }),
                ("GetVariableValue", a => contextVariables.TryGetValue((string)a[0], out object value) ? value : null)));
            container.Bind<IOrchestrator>().FromInstance(Fake<IOrchestrator>.With(
                ("add_OnLoadComplete", a => loadComplete += (LoadComplete)a[0]),
                ("remove_OnLoadComplete", a => loadComplete -= (LoadComplete)a[0])));
            container.Bind<ISpawnService>().FromInstance(Fake<ISpawnService>.With(
                ("Spawn", a => { GameObject go = UnityEngine.Object.Instantiate((GameObject)a[0]); spawned.Add(go); return go; })));
        }

        private static Vector3 PositionAt(int index)
        {
            return new Vector3(index * 0.5f, 1f, 100f - index);
        }

        /// <summary>
        /// Records a car moving along a line over 60 fixed steps and saves the file.
        /// </summary>
        private void Record()
        {
            GameObject car = container.InstantiatePrefabResource("ReplayCar");
            var recordService = container.InstantiateComponent<RecordSceneService>(new GameObject("RecordService"));
            var exercise = new ExerciseConfiguration(container.Resolve<IConfiguration>().ExerciseTemplatesDB["T1"]) { Id = "E1", Title = "Exercise", Description = "Exercise description", Scenery = "City" };
            recordService.InitializeInScene(exercise);
            loadComplete();

            for (int index = 0; index < 60; index++)
            {
                car.transform.position = PositionAt(index);
                car.transform.eulerAngles = new Vector3(0f, index * 3f, 0f);
                UnityPlayer.Frame();
            }
            recordService.OnExerciseEndInScene();
            recordService.SaveReplayFile(replayPath);
            loadComplete = null;
        }

        [Fact]
        public void ARecordedCarIsSpawnedFromItsPrefabAndReplayedAlongItsRecordedPositions()
        {
            Bind();
            Record();

            contextVariables["ReplayFilePath"] = replayPath;
            var plugin = container.Instantiate<ReplayExerciseConfigurationPlugin>();
            bool initialized = false;
            plugin.OnPluginInitialized += p => initialized = true;
            plugin.Initialize(null);
            Assert.True(initialized);
            Assert.Equal("E1", plugin.ExerciseConfiguration.Id);
            Assert.Equal("Template", plugin.ExerciseConfiguration.ExerciseTemplate.Title);
            Assert.Equal("Truck", plugin.ExerciseParams["VEHICLE_TYPE"]);

            container.Resolve<ReplayRegisteredAssetsManager>().RegisterRuntimeGameObject(Resources.Load<GameObject>("ReplayCar"));
            var replayService = container.InstantiateComponent<ReplaySceneService>(new GameObject("ReplayService"));
            container.Bind<ISceneReplayService>().FromInstance(replayService);
            bool ready = false;
            replayService.OnServiceReady += s => ready = true;
            replayService.InitializeInScene(plugin.ExerciseConfiguration);
            UnityPlayer.Frame();

            Assert.True(ready);
            Assert.Equal("City", replayService.CurrentReplayHeader.Scenery);
            Assert.Equal(59, replayService.LastReplayIndex);
            GameObject car = Assert.Single(spawned);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ReplayIdentity>());

            loadComplete();
            Assert.Equal(PositionAt(5), car.transform.position);

            replayService.StartReplay(0f);
            for (int frame = 0; frame < 30; frame++)
            {
                UnityPlayer.Frame();
                int index = replayService.CurrentReplayIndex;
                Assert.True(Vector3.Distance(PositionAt(index), car.transform.position) < 1e-3f, "index " + index + ": " + car.transform.position);
                Assert.Equal(index * 3f, car.transform.eulerAngles.y, 1);
            }
            Assert.True(replayService.IsPlaying);

            UnityPlayer.Run(40);
            Assert.False(replayService.IsPlaying);
            replayService.FinalizeInScene();
            Assert.False(container.Resolve<ReplayFileManager>().IsOpen);
            File.Delete(replayPath);
        }
    }
}
