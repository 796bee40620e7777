using System;
using System.IO;
using TellaDor.SimulatorModes;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests.PlayMaker
{
    /// <summary>
    /// An FSM prefab (PlayMakerFSM with a definition file, and FsmInjector) instantiated through the
    /// container runs the project's mode actions: the start event enters SetMode, FINISHED leads to
    /// CheckMode, and IsPIAction's event picks the instructor branch.
    /// </summary>
    [Collection("Unity")]
    public class SimulatorModesFsmTests
    {
        [Fact]
        public void StartEventSetsInstructorModeAndTakesItsBranch()
        {
            UnityPlayer.Reset();
            Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
            var container = new DiContainer();
            container.Bind<ISimulatorModes>().To<SimulatorModes>().AsSingle();

            PlayMakerFSM fsm = container.InstantiatePrefabResource("SimulatorModesFsm").GetComponent<PlayMakerFSM>();
            UnityPlayer.Frame();
            Assert.Equal("Idle", fsm.ActiveStateName);

            fsm.SendEvent("StartSimulator");

            Assert.Equal("Instructor", fsm.ActiveStateName);
            Assert.True(container.Resolve<ISimulatorModes>().IsInstructorMode());
        }
    }
}
