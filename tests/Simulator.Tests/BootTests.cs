using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SMKCOM;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Audio;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.VR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Simulator.Tests
{
    /// <summary>
    /// The boot scene as the start builds it (BootScene), run frame by frame: the global services
    /// initialise in their order, the bundle service's installation check refuses, its error popup
    /// shows, and accepting it ends the flow.
    /// </summary>
    [Collection("Unity")]
    public class BootTests
    {
        /// <summary>
        /// Loads the boot scene; the services of its container are handed to the caller once the
        /// scene is built (before the orchestrator starts them), then frames run until the flow
        /// ends.
        /// </summary>
        internal static DiContainer Boot(Action<DiContainer> onSceneBuilt = null)
        {
            return Boot(null, TestPorts.Udp, onSceneBuilt);
        }

        /// <summary>
        /// Boots the given product (null: the one the configuration names) with its station's UDP port
        /// (and the port its host serves, if given), set again on the data the hook points the boot at.
        /// </summary>
        internal static DiContainer Boot(string productKey, int udpPort, Action<DiContainer> onSceneBuilt = null, int networkPort = 0)
        {
            UnityPlayer.Reset();
            Application.dataPath = BootScene.FindDataPath();
            TestPorts.SetOnNetworkManager(udpPort, networkPort);
            BootScene.Register(productKey);
            SceneManager.LoadScene(BootScene.Name);
            UnityPlayer.Frame();
            DiContainer container = Object.FindObjectOfType<SceneContext>().Container;
            onSceneBuilt?.Invoke(container);
            TestPorts.SetOnNetworkManager(udpPort, networkPort);
            for (int frame = 0; frame < 120 && !BootScene.FlowEnded; frame++)
            {
                UnityPlayer.Frame();
            }
            return container;
        }

        internal static PopupPanel ShownPopup(DiContainer container)
        {
            PopupPanel panel = container.Resolve<IGUIService>().GetMonitors[0].GetComponentInChildren<PopupPanel>();
            return panel != null && panel.gameObject.activeInHierarchy ? panel : null;
        }

        /// <summary>
        /// The bundle service, last in the order, refuses at its installation check: its error
        /// popup ends the boot. Behind that check (its following steps run), the orchestrator
        /// completes, the FSMs are made and StartSimulator runs the licence checks, refused too.
        /// </summary>
        [Fact]
        public void TheBootStartsTheServicesInOrderTheBundlesAndTheLicenceRefusalsEndInTheErrorPopup()
        {
            var ready = new List<Type>();
            DiContainer container = Boot(c =>
            {
                foreach (IGlobalService service in c.ResolveAll<IGlobalService>())
                {
                    service.OnServiceReady += s => ready.Add(s.GetType());
                }
            });

            Assert.Equal(new[]
            {
                typeof(GlobalVRService), typeof(ContextService), typeof(LocalizationService), typeof(CoroutineService),
                typeof(TellaDor.Services.RemoteFile.RemoteFileService), typeof(SceneryService), typeof(GlobalTelemetryService), typeof(GlobalAudioService), typeof(GlobalCameraService),
                typeof(SimulatorGUIService), typeof(RewiredInputSystem), typeof(OutputService), typeof(NetworkMessageService), typeof(NetworkService),
                typeof(VehicleDatabaseService), typeof(LegacyProInteropService), typeof(SimFleetService)
            }, ready);
            Assert.False(container.Resolve<IBundleService>().IsServiceReady);
            PlayMakerFSM bundlesRefused = BootScene.SimulatorFsm;
            Assert.Equal("Error", bundlesRefused.ActiveStateName);
            Assert.Single(Object.FindObjectsOfType<PlayMakerFSM>());
            PopupPanel popup = ShownPopup(container);
            Assert.StartsWith("Código de error [21.11] \n There is not enough disk space for the contents", popup.message.text);
            Assert.Same(popup.buttons[0].gameObject, EventSystem.current.currentSelectedGameObject);
            popup.buttons[0].ProcessOnClick();
            Assert.Equal("End", bundlesRefused.ActiveStateName);

            // Behind the check the refusal's FSM was never made.
            Object.DestroyImmediate(bundlesRefused.gameObject);
            BundleCheck.BeginBehind(container);
            for (int frame = 0; frame < 120 && !BootScene.FlowEnded; frame++)
            {
                UnityPlayer.Frame();
            }

            PlayMakerFSM simulator = BootScene.SimulatorFsm;
            Assert.Equal("Error", simulator.ActiveStateName);
            PlayMakerFSM login = Object.FindObjectsOfType<PlayMakerFSM>().Single(f => f != simulator);
            Assert.Equal("Idle", login.ActiveStateName);
            Assert.StartsWith("Licence refused", ShownPopup(container).message.text);

            ShownPopup(container).buttons[0].ProcessOnClick();

            Assert.Equal("End", simulator.ActiveStateName);
            Assert.Null(ShownPopup(container));

            // Entering the error state again shows the same popup.
            simulator.SendEvent("gOnError");
            UnityPlayer.Frame();
            Assert.StartsWith("Licence refused", ShownPopup(container).message.text);
        }

        /// <summary>
        /// The global services live in the project context: the next scene's context reaches the
        /// same ones, and what they made (the GUI with its popup, the FSMs) outlives the boot scene.
        /// </summary>
        [Fact]
        public void ASceneLoadedAfterTheBootReachesTheSameGlobalServices()
        {
            DiContainer boot = Boot();
            var gui = (SimulatorGUIService)boot.Resolve<IGUIService>();
            List<IGlobalService> services = boot.ResolveAll<IGlobalService>();
            SceneManager.RegisterScene("Next", () => new GameObject("SceneContext").AddComponent<SceneContext>());

            SceneManager.LoadScene("Next");
            UnityPlayer.Frame();

            DiContainer next = Object.FindObjectOfType<SceneContext>().Container;
            Assert.NotSame(boot, next);
            Assert.Same(gui, next.Resolve<IGUIService>());
            Assert.Equal(services, next.ResolveAll<IGlobalService>());
            Assert.True(gui != null && services.OfType<MonoBehaviour>().All(service => service != null));
            Assert.Contains("[21.11]", ShownPopup(next).message.text);
            Assert.Equal("Error", BootScene.SimulatorFsm.ActiveStateName);
        }

        /// <summary>
        /// The simulator mode is the application's: an FSM action made by the project's container
        /// sets it, and the next scene's installers read it (the orchestrator installer then takes
        /// the replay's exercise plugin).
        /// </summary>
        [Fact]
        public void TheModeAnFsmActionSetsIsTheOneTheNextScenesInstallersRead()
        {
            Boot();
            var owner = new GameObject("ModeFSM");
            owner.AddComponent<PlayMakerFSM>().LoadDefinition("<fsm name=\"Mode\" start=\"SetMode\"><state name=\"SetMode\">"
                + "<action type=\"SetSimulatorModeAction\"><field name=\"modeSelected\" value=\"Replay\"/></action></state></fsm>");
            owner.AddComponent<FsmInjector>();
            Resources.Register("ModeFSM", owner);
            ProjectContext.Instance.Container.InstantiatePrefabResource("ModeFSM");
            UnityPlayer.Frame();
            SceneManager.RegisterScene("Simulation", () =>
            {
                var contextObject = new GameObject("SceneContext");
                contextObject.AddComponent<SceneContext>().Installers = new MonoInstaller[] { contextObject.AddComponent<OrchestratorInstaller>() };
            });

            SceneManager.LoadScene("Simulation");
            UnityPlayer.Frame();

            DiContainer scene = Object.FindObjectOfType<SceneContext>().Container;
            Assert.IsType<ReplayExerciseConfigurationPlugin>(scene.Resolve<IExerciseConfigurationPlugin>());
        }

        /// <summary>
        /// The cabin's controller the product names feeds the Babel box's signals to the input
        /// player's actions each input update: the pedals and the wheel as axes, the switches as
        /// buttons.
        /// </summary>
        [Fact]
        public void TheCabinsSignalsReachTheInputServicesActions()
        {
            DiContainer container = Boot();
            var input = container.Resolve<IInputService>();
            try
            {
                BabelInput.SetButtonValue(BabelSignal.Throttle, 0.7f);
                BabelInput.SetButtonValue(BabelSignal.Wheel, 0.75f);
                BabelInput.SetButtonValue(BabelSignal.HandBrake, 1f);
                UnityPlayer.Frame();

                Assert.Equal(0.7f, input.GetAxis(RewiredActions.Vehicle_Throttle), 3);
                Assert.Equal(0.5f, input.GetAxis(RewiredActions.Vehicle_Wheel), 3);
                Assert.True(input.GetButton(RewiredActions.Vehicle_Handbrake));
            }
            finally
            {
                BabelInput.SetButtonValue(BabelSignal.Throttle, 0f);
                BabelInput.SetButtonValue(BabelSignal.Wheel, 0.5f);
                BabelInput.SetButtonValue(BabelSignal.HandBrake, 0f);
            }
        }

        /// <summary>
        /// The PI set-up (the instructor's product) reads its keys and buttons through its filters:
        /// the key, which springs back, reads contact at rest, and the handbrake latches, one press
        /// pulling it and the next releasing it (as the vehicle's brakes read it, an axis).
        /// </summary>
        [Fact]
        public void ThePISetUpsFiltersLatchTheHandbrakeOnePressPullingItAndTheNextReleasingIt()
        {
            var input = Boot("STPI", TestPorts.Udp).Resolve<IInputService>();
            var handbrake = new List<float>();
            try
            {
                foreach (float lever in new[] { 1f, 0f, 1f, 0f })
                {
                    BabelInput.SetButtonValue(BabelSignal.HandBrake, lever);
                    UnityPlayer.Frame();
                    handbrake.Add(input.GetAxis(RewiredActions.Vehicle_Handbrake));
                }

                Assert.True(input.GetButton(RewiredActions.Vehicle_Key1));
                Assert.Equal(new[] { 1f, 1f, 0f, 0f }, handbrake);
            }
            finally
            {
                BabelInput.SetButtonValue(BabelSignal.HandBrake, 0f);
            }
        }

        [Fact]
        public void TheFleetsCheckOfTheSimulatorIsRefusedToo()
        {
            DiContainer container = Boot();
            var simFleet = container.Resolve<ISimFleetService>();
            WSResult checkSim = null;
            simFleet.OnCheckSimResult += result => checkSim = result;

            simFleet.SynchronousValidateSystem();

            Assert.True(checkSim.IsError());
            Assert.Equal(2, checkSim.GetReturnCode());
            Assert.StartsWith("Licence refused", checkSim.GetResultMessage());
        }

        [Fact]
        public void AFailingServiceStopsTheChainAndItsErrorReachesTheSimulatorFsmAndTheRemoteLog()
        {
            int sent = LOG.Sent.Count;

            DiContainer container = Boot(c => c.Resolve<ILocalizationService>().LocalizationPath = Path.GetTempPath());

            Assert.False(container.Resolve<IGUIService>().IsServiceReady);
            Assert.False(container.Resolve<ISimFleetService>().IsServiceReady);
            Assert.Equal("Error", BootScene.SimulatorFsm.ActiveStateName);
            LOG.Entry entry = LOG.Sent.Skip(sent).Single();
            Assert.Contains("[39.1]", entry.Message);
            Assert.Contains("The texts of the language are missing", entry.Message);
            Assert.Equal("LOCALIZATION", entry.Tag);
        }
    }
}
