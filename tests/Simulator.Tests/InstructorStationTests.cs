using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.ParameterDB;
using TellaDor.Factories;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.VR;
using TellaDor.SimulatorModes;
using TellaDor.ZMS;
using minimap;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zenject;
using ZenFulcrum.EmbeddedBrowser;
using static Simulator.Tests.GuiServiceTests;

namespace Simulator.Tests
{
    /// <summary>
    /// The instructor station (product STPI): its panels, built by the GUI service from their
    /// descriptors on a PI screen, send the instructor's actions over the network message service
    /// and mirror the state they chose, rolling it back when the simulator reports an error.
    /// </summary>
    [Collection("Unity")]
    public class InstructorStationTests
    {
        private readonly DiContainer project;
        private DiContainer container;
        private IGUIService gui;
        private readonly List<(NetMessageType type, BaseNetMessage message)> sent = new List<(NetMessageType, BaseNetMessage)>();
        private INetworkMessageService messages;
        private readonly Dictionary<string, string> exerciseParameters = new Dictionary<string, string>();
        private readonly List<string> cameraCalls = new List<string>();
        private bool cloneView = true;
        private Action<GameObject> spawned;
        private readonly List<string> exceptions = new List<string>();

        public InstructorStationTests()
        {
            project = ProjectServices.Make("STPI");
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
        }

        /// <summary>
        /// The instructor product's global services started in their order up to the network (in
        /// the instructor mode, with the test's exercise parameters), and its GUI service showing the
        /// PI screen of the data folder (or the screen given, registered as "PIScreen") through the
        /// scene GUI service of a simulation scene: its orchestrator's installer and the data's
        /// minimap installer, over a scenery of radius 300 centred at (100, 0, 200). The station hosts
        /// the session, its server writes down the panels' messages. The scene's other parts (spawn
        /// points and spawn, cameras, environment, traffic, vehicles) record what they are asked.
        /// </summary>
        private void StartPIScreen(GameObject screen = null, Action<DiContainer> bind = null, bool minimap = true)
        {
            string screenId = "InGamePIScreen";
            if (screen != null)
            {
                screenId = "PIScreen";
                Resources.Register("GUIManagerConfig", new TextAsset("<guimanager><screens><screen id=\"PIScreen\" prefabs=\"PIScreen\"/></screens><atlases/><popups/><anims/></guimanager>"));
                Resources.Register("PIScreen", screen);
            }
            UnityEngine.SceneManagement.SceneManager.RegisterScene("Scenery", () =>
            {
                var scenery = new GameObject("Scenery").AddComponent<SceneryData>();
                scenery.SceneryCentre = new Vector3(100, 0, 200);
                scenery.SceneryRadius = 300;
            });
            project.Resolve<IContextService>().ValidateParameters(exerciseParameters);
            project.Resolve<ISimulatorModes>().Mode = Mode.Instructor;
            // The station hosts the session itself (on a free port: an earlier network test's other
            // machine keeps the shared one), so what its panels send reaches its own server.
            project.Resolve<IConfiguration>().SetStrValue("Configuration_NetworkMode", "HOST");
            Resources.Load<GameObject>("NetworkManager").GetComponent<SimNetworkManager>().networkPort = TestPorts.FreeTcpPort();
            ProjectServices.StartUpTo(project, typeof(INetworkService));
            messages = project.Resolve<INetworkMessageService>();
            messages.RegisterServerMessageHandler(NetMessageType.PI_EVENT, m => sent.Add((NetMessageType.PI_EVENT, m.ReadMessage<PIEventNetMessage>())));
            messages.RegisterServerMessageHandler(NetMessageType.PI_PHYSICS_CHANGE, m => sent.Add((NetMessageType.PI_PHYSICS_CHANGE, m.ReadMessage<PIPhysicsChangeNetMessage>())));
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scenery", UnityEngine.SceneManagement.LoadSceneMode.Additive);
            UnityPlayer.Frame();

            var contextObject = new GameObject("SceneContext");
            contextObject.SetActive(false);
            var context = contextObject.AddComponent<SceneContext>();
            var sceneParts = contextObject.AddComponent<SceneTests.StartInstaller>();
            sceneParts.bind = c =>
            {
                c.Bind<ISpawnPointService>().FromInstance(Fake<ISpawnPointService>.With());
                c.Bind<ISpawnService>().FromInstance(Fake<ISpawnService>.With(
                    ("Spawn", a => container.InstantiatePrefab((GameObject)a[0])),
                    ("add_OnGOSpawn", a => { spawned += (Action<GameObject>)a[0]; return null; })));
                c.Bind<IAWSPIPOCameraService>().FromInstance(Fake<IAWSPIPOCameraService>.With(
                    ("get_CloneView", a => cloneView),
                    ("set_CloneView", a => { cloneView = (bool)a[0]; return null; }),
                    ("ActivateFreeCamera", a => { cameraCalls.Add("Free " + a[0] + (a[1] == null ? "" : " " + ((GameObject)a[1]).name)); return null; }),
                    ("ChangeToRemoteDrivingCamera", a => { cameraCalls.Add("Driving " + a[0]); return null; }),
                    ("NextRemoteExternalCamera", a => { cameraCalls.Add("Student " + a[0]); return null; })));
                c.Bind<IEnvironmentService>().FromInstance(Fake<IEnvironmentService>.With(
                    ("get_EnvironmentConfig", a => new TellaDor.Services.EnvironmentService.EnvironmentConfiguration())));
                c.Bind<ITrafficService>().FromInstance(Fake<ITrafficService>.With());
                var dustCloud = new GameObject("DustCloud").AddComponent<DustCloudEnvironment>();
                c.Bind<TellaDor.Services.EnvironmentService.IEnvironmentComponents>().FromInstance(Fake<TellaDor.Services.EnvironmentService.IEnvironmentComponents>.With(
                    ("get_DustCloudEnvironment", a => dustCloud)));
                bind?.Invoke(c);
                if (!c.HasBinding<VehicleDynamics.IVehicleService>())
                {
                    c.Bind<VehicleDynamics.IVehicleService>().FromInstance(Fake<VehicleDynamics.IVehicleService>.With());
                }
            };
            var installers = new List<MonoInstaller> { sceneParts, contextObject.AddComponent<OrchestratorInstaller>() };
            if (minimap)
            {
                installers.Add(UnityEngine.Object.Instantiate(Resources.Load<GameObject>("MinimapInstaller")).GetComponent<MinimapInstaller>());
            }
            context.Installers = installers.ToArray();
            contextObject.SetActive(true);
            container = context.Container;
            container.Resolve<ISceneGUIService>().InitializeInScene(null);
            gui = container.Resolve<IGUIService>();
            gui.ChangeScreen(screenId);
        }

        /// <summary>What the station's server got (a frame for it to arrive).</summary>
        private List<(NetMessageType type, BaseNetMessage message)> Sent()
        {
            UnityPlayer.Frame();
            return sent;
        }

        /// <summary>The simulator's refusal of the given kind, sent by the session's host to its stations.</summary>
        private void Refused(NetError error)
        {
            messages.ServerSendMessageToAll(NetMessageType.PI_ERROR, new ErrorNetMessage(error));
            UnityPlayer.Frame();
        }

        private static T Live<T>(string path) where T : Component
        {
            return GameObject.Find("InGamePIScreen/" + path).GetComponent<T>();
        }

        private static void Click(Component button)
        {
            var click = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            foreach (IPointerClickHandler handler in button.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(click);
            }
        }

        private static bool Highlighted(string path)
        {
            Toggle toggle = Live<Toggle>(path);
            return ((Image)toggle.targetGraphic).sprite != null && toggle.spriteState.pressedSprite == ((Image)toggle.targetGraphic).sprite;
        }

        [Fact]
        public void APanelButtonSendsItsActionToTheSimulatorAndThePanelHighlightsIt()
        {
            exerciseParameters["WEIGHT_CHARGE"] = "0";
            StartPIScreen();
            var screen = (AbstractHScreen)gui.CurrentScreen;
            Assert.IsType<HSCR_InGamePIScreen>(screen);
            Assert.Same(gui.GetMonitors[1].transform, screen.transform.parent);
            Assert.True(Highlighted("ChargeLevel/Charge00"));

            Click(Live<HCOM_PI_Value>("ChargeLevel/Charge50"));

            var (type, message) = Assert.Single(Sent());
            Assert.Equal(NetMessageType.PI_EVENT, type);
            Assert.Equal(RewiredActions.Cargo_Weight50, ((PIEventNetMessage)message).actionId);
            Assert.True(Highlighted("ChargeLevel/Charge50"));
            Assert.False(Highlighted("ChargeLevel/Charge00"));
        }

        /// <summary>
        /// A panel button of a screen built here (a toggle whose image shows the pressed sprite
        /// while it is highlighted), with the descriptor given.
        /// </summary>
        private static Toggle Button<TDescriptor>(GameObject panel, string name, Action<TDescriptor> set = null) where TDescriptor : AbstractHComponentDescriptor
        {
            var button = new GameObject(name, typeof(RectTransform), typeof(Image));
            button.transform.SetParent(panel.transform, false);
            Toggle toggle = button.AddComponent<Toggle>();
            toggle.spriteState = new SpriteState { pressedSprite = new Sprite(), disabledSprite = new Sprite() };
            TDescriptor descriptor = button.AddComponent<TDescriptor>();
            set?.Invoke(descriptor);
            return toggle;
        }

        [Fact]
        public void AHeldActionIsSentAgainWhenItsTimeIsUpUnlessAnotherClickEndsItFirst()
        {
            var screen = new GameObject("PIScreen", typeof(RectTransform), typeof(HSCR_InGamePIScreen));
            var panel = new GameObject("Modifiers", typeof(RectTransform));
            panel.transform.SetParent(screen.transform, false);
            Button<HDES_PI_Value>(panel, "Oil", d => { d.actionId = RewiredActions.Environment_Oil; d.pressedTime = 0.5f; });
            StartPIScreen(screen);
            HCOM_PI_Value oil = GameObject.Find("PIScreen/Modifiers/Oil").GetComponent<HCOM_PI_Value>();

            Click(oil);
            UnityPlayer.Run(40);

            Assert.Equal(2, sent.Count);
            Assert.All(sent, m => Assert.Equal(RewiredActions.Environment_Oil, ((PIEventNetMessage)m.message).actionId));

            Click(oil);
            UnityPlayer.Run(10);
            Click(oil);
            UnityPlayer.Run(40);

            Assert.Equal(4, sent.Count);
        }

        /// <summary>
        /// The rigid truck of the test data, whose HUD data names the panels registered here
        /// (instructor events panel, telemetry panel) by name.
        /// </summary>
        private static VehicleDatabase.UserVehicleHelper Truck(GameObject eventsPanel = null, GameObject telemetryPanel = null)
        {
            string dataPath = Application.dataPath;
            Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
            Resources.Register("TruckEventsPanel", eventsPanel ?? new GameObject("EventsPanel", typeof(RectTransform)));
            Resources.Register("TruckTelemetryPanel", telemetryPanel ?? new GameObject("TelemetryPanel", typeof(RectTransform)));
            var userData = Resources.Load<GameObject>("TruckVehicles").GetComponent<VehicleDatabase.DataModel.DataModelManager>().userData;
            var truck = new VehicleDatabase.UserVehicleHelper();
            truck.Init(userData, 1);
            Assert.NotNull(truck.HudData);
            Application.dataPath = dataPath;
            return truck;
        }

        /// <summary>
        /// A charge level panel (its five buttons and their actions) under the parent given.
        /// </summary>
        private static HDES_PI_ChargeLevel ChargeLevelPanel(GameObject parent)
        {
            var panel = new GameObject("ChargeLevel", typeof(RectTransform));
            panel.transform.SetParent(parent.transform, false);
            var buttons = new Toggle[5];
            int[] actions = { RewiredActions.Cargo_Weight0, RewiredActions.Cargo_Weight25, RewiredActions.Cargo_Weight50, RewiredActions.Cargo_Weight75, RewiredActions.Cargo_Weight100 };
            for (int i = 0; i < 5; i++)
            {
                int action = actions[i];
                buttons[i] = Button<HDES_PI_Value>(panel, "Charge" + i, d => d.actionId = action);
            }
            HDES_PI_ChargeLevel level = panel.AddComponent<HDES_PI_ChargeLevel>();
            level.Charge00Button = buttons[0];
            level.Charge25Button = buttons[1];
            level.Charge50Button = buttons[2];
            level.Charge75Button = buttons[3];
            level.Charge100Button = buttons[4];
            return level;
        }

        [Fact]
        public void TheInstructorScreenBuildsTheTraineeVehiclesEventsPanelOnceThatVehicleArrives()
        {
            exerciseParameters["WEIGHT_CHARGE"] = "0";
            var eventsPanel = new GameObject("EventsPanel", typeof(RectTransform));
            ChargeLevelPanel(eventsPanel);
            VehicleDatabase.UserVehicleHelper truck = Truck(eventsPanel: eventsPanel);
            Action remoteVehicleArrives = null;
            TellaDor.Vehicles.IRemoteVehicleHelper remoteVehicle = null;
            var screen = new GameObject("PIScreen", typeof(RectTransform), typeof(HSCR_InstructorScreen));
            StartPIScreen(screen, c => c.Bind<VehicleDynamics.IVehicleService>().FromInstance(Fake<VehicleDynamics.IVehicleService>.With(
                ("get_RemoteMotorVehicle", a => remoteVehicle),
                ("get_RemoteStaticInfo", a => truck),
                ("add_OnRemoteVehicle", a => { remoteVehicleArrives += (Action)a[0]; return null; }),
                ("remove_OnRemoteVehicle", a => { remoteVehicleArrives -= (Action)a[0]; return null; }))));
            var instructorScreen = (HSCR_InstructorScreen)gui.CurrentScreen;
            Assert.Same(gui.GetMonitors[2].transform, instructorScreen.transform.parent);
            Assert.Null(instructorScreen.GetComponentInChildren<HCOM_PI_ChargeLevel>());

            remoteVehicle = Fake<TellaDor.Vehicles.IRemoteVehicleHelper>.With();
            remoteVehicleArrives();

            Assert.Null(remoteVehicleArrives);
            Assert.NotNull(instructorScreen.GetComponentInChildren<HCOM_PI_ChargeLevel>());
            Click(instructorScreen.GetComponentsInChildren<HCOM_PI_Value>()[4]);
            Assert.Equal(RewiredActions.Cargo_Weight100, ((PIEventNetMessage)Assert.Single(Sent()).message).actionId);
            Toggle last = instructorScreen.GetComponentsInChildren<Toggle>()[4];
            Assert.True(((Image)last.targetGraphic).sprite == last.spriteState.pressedSprite);
        }

        [Fact]
        public void TheTelemetryPanelShowsTheTraineeVehiclesPanelOnceTheVehicleServiceIsReady()
        {
            var telemetryPanel = new GameObject("TelemetryPanel", typeof(RectTransform));
            Button<HDES_PI_Value>(telemetryPanel, "Gear", d => d.actionId = RewiredActions.Cargo_Weight0);
            VehicleDatabase.UserVehicleHelper truck = Truck(telemetryPanel: telemetryPanel);
            VehicleDynamics.IVehicleService vehicles = Fake<VehicleDynamics.IVehicleService>.With(
                ("get_RemoteMotorVehicle", a => Fake<TellaDor.Vehicles.IRemoteVehicleHelper>.With()),
                ("get_RemoteStaticInfo", a => truck));
            StartPIScreen();
            Transform group = GameObject.Find("InGamePIScreen/Socrates/TelemetryCam/Telemetry/Group").transform;
            Assert.Equal("Sample", group.GetChild(0).name);
            Assert.Empty(exceptions);

            container.Resolve<IEventHUB>().Publish(vehicles);

            Assert.Same(truck.HudData, project.Resolve<IGlobalTelemetryService>().VehicleInfo);
            Assert.Equal(1, group.childCount);
            HCOM_PI_Value gear = group.GetComponentInChildren<HCOM_PI_Value>();
            Assert.Same(gui.CurrentScreen, gear.ParentScreen);
            Click(gear);
            Assert.Equal(NetMessageType.PI_EVENT, Assert.Single(Sent()).type);
        }

        [Fact]
        public void ASpawnPointRefusedBySimulatorPutsThePanelBackOnThePreviousPoint()
        {
            exerciseParameters["SPAWN_POINT"] = "3";
            StartPIScreen();
            Toggle second = Live<Toggle>("Spawn/Spawn2");
            Toggle fifth = Live<Toggle>("Spawn/Spawn5");
            Assert.True(Live<Toggle>("Spawn/Spawn3").isOn);

            Click(second);
            second.isOn = false;
            Click(fifth);
            Refused(NetError.TRAFFIC);

            // The trainee's spawn actions, sent to the simulator.
            Assert.Equal(new[] { RewiredActions.Debug_SpawnStudentOn2, RewiredActions.Debug_SpawnStudentOn5 }, Sent().Select(m => ((PIEventNetMessage)m.message).actionId));
            Assert.False(second.isOn);

            Refused(NetError.SPAWN);

            Assert.True(second.isOn);
        }

        [Fact]
        public void CollisionsTurnedOnAndRefusedBySimulatorShowOffAgain()
        {
            StartPIScreen();
            Toggle enable = Live<Toggle>("Collision/Enable");
            Toggle disable = Live<Toggle>("Collision/Disable");
            Assert.True(disable.isOn);
            disable.isOn = false;

            Click(enable);

            var (type, message) = Assert.Single(Sent());
            Assert.Equal(NetMessageType.PI_PHYSICS_CHANGE, type);
            Assert.True(((PIPhysicsChangeNetMessage)message).nextStatus);
            Assert.True(enable.isOn);

            Refused(NetError.NETPHYSICS);

            Assert.True(disable.isOn);
        }

        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child.GetComponent<T>() ?? child.AddComponent<T>();
        }

        [Fact]
        public void TheCabCameraStreamPlaysWhileTheSimulationRunsAndStopsAfterIt()
        {
            // The data's network camera of a simulator serial, the trainee's serial padded as it arrives.
            FoscamConfigParam camera = project.Resolve<IConfiguration>().FoscamConfigurationDB.Parameters[0];
            project.Resolve<IContextService>().SetVariableValue(ContextParamKeys.PARAM_REMOTE_SERIAL_NUMBER, camera.key + "\0\0");
            StartPIScreen();
            var orchestrator = container.Resolve<GlobalOrchestratorFromList>();
            PlayVLC video = Live<PlayVLC>("Socrates/TelemetryCam/CamStreaming/Video");

            orchestrator.OnGoToSimulation();

            Assert.Equal("rtsp://" + camera.User + ":" + camera.Password + "@127.0.0.1:" + camera.Port + "/videoSub", video.Url);
            Assert.True(video.videoView.activeSelf);

            orchestrator.OnBackFromSimulation();

            Assert.Null(video.Url);
            Assert.False(video.videoView.activeSelf);
            Assert.Equal("Locution_0860", Live<Text>("Socrates/TelemetryCam/CamStreaming/Info").text);

            // Back in the simulation the stream plays without the message, and the panel listens once.
            orchestrator.OnGoToSimulation();

            Assert.False(video.transform.parent.Find("Info").gameObject.activeSelf);
            var listeners = (Delegate)typeof(GlobalOrchestratorFromList).GetField("OnGoToSimulationEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(orchestrator);
            Assert.Single(listeners.GetInvocationList(), listener => listener.Target is HCOM_PI_CamStreaming);
        }

        [Fact]
        public void TheWebPanelOpensTheTrainingServerPageAndSwitchesWithTheTelemetryView()
        {
            // The input manager's data has no keyboard, so the map service's switches are recorded.
            var keyboardMap = new List<bool>();
            StartPIScreen(bind: c => c.Bind<IInputMapService>().FromInstance(Fake<IInputMapService>.With(("SetKeyboardMapEnabled", a => { keyboardMap.Add((bool)a[0]); return null; }))));
            UnityPlayer.Frame();
            Assert.Equal("http://localhost:8080/socrates", Live<Browser>("Socrates/Browser").Url);
            Assert.Equal("Locution_0677", Live<Text>("Socrates/Title").text);
            Assert.Equal(0f, Live<CanvasGroup>("Socrates/Browser").alpha);

            Live<Button>("Socrates/Switch").onClick.Invoke();
            Live<MultiImageToggle>("Socrates/Menu/Web").isOn = true;

            Assert.Equal("Locution_0676", Live<Text>("Socrates/Title").text);
            Assert.Equal(1f, Live<CanvasGroup>("Socrates/Browser").alpha);
            Assert.False(GameObject.Find("InGamePIScreen/Socrates/TelemetryCam"));
            Assert.False(GameObject.Find("InGamePIScreen/Socrates/Menu"));

            Live<SMKBrowserUI>("Socrates/Browser").OnPointerDown(new PointerEventData(EventSystem.current));
            UnityPlayer.Frame();
            Input.SetMouseButton(0, true);
            UnityPlayer.Frame();

            Assert.Equal(new[] { false, true }, keyboardMap);
        }

        [Fact]
        public void ThePOCameraMirrorsThePIChoiceWhileCloneIsOnAndAPOChoiceEndsTheClone()
        {
            StartPIScreen();
            Assert.True(Live<Toggle>("Cameras/DrivingPO").isOn);
            Assert.True(Highlighted("Cameras/Clone"));

            Click(Live<Toggle>("Cameras/FreePI"));

            Assert.Equal(new[] { "Free BOTH" }, cameraCalls);
            Assert.True(Live<Toggle>("Cameras/FreePO").isOn);

            Click(Live<Toggle>("Cameras/DrivingPO"));

            Assert.Equal("Driving PO_CAMERA", cameraCalls[1]);
            Assert.True(Live<Toggle>("Cameras/DrivingPO").isOn);
            Assert.False(cloneView);
            Assert.False(Live<Toggle>("Cameras/Clone").isOn);
            Assert.False(Highlighted("Cameras/Clone"));

            Click(Live<Toggle>("Cameras/StudentPI"));

            Assert.Equal("Student PI_CAMERA", cameraCalls[2]);
            Assert.False(Live<Toggle>("Cameras/StudentPO").isOn);
        }

        [Fact]
        public void TheFreeCameraFollowsTheTraineeVehicleThatArrivedAfterThePIScreenWasShown()
        {
            bool ready = false;
            ServiceReady vehiclesReady = null;
            var trainee = new GameObject("Trainee");
            StartPIScreen(bind: c => c.Bind<VehicleDynamics.IVehicleService>().FromInstance(Fake<VehicleDynamics.IVehicleService>.With(
                ("get_IsServiceReady", a => ready),
                ("add_OnServiceReady", a => { vehiclesReady += (ServiceReady)a[0]; return null; }),
                ("remove_OnServiceReady", a => { vehiclesReady -= (ServiceReady)a[0]; return null; }),
                ("get_RemoteMotorVehicle", a => ready ? Fake<TellaDor.Vehicles.IRemoteVehicleHelper>.With(("get_Transform", b => trainee.transform)) : null))));

            ready = true;
            vehiclesReady(null);
            Click(Live<Toggle>("Cameras/FreePI"));

            Assert.Equal(new[] { "Free BOTH Trainee" }, cameraCalls);
        }

        [Fact]
        public void WithoutAMinimapItsToggleOnTheCamerasPanelDoesNothing()
        {
            GameObject screen = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("InGamePIScreen"));
            UnityEngine.Object.DestroyImmediate(screen.transform.Find("Minimap").gameObject);
            StartPIScreen(screen, minimap: false);

            ((Component)gui.CurrentScreen).transform.Find("Cameras/Minimap").GetComponent<Toggle>().isOn = true;

            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheExercisesChargeLevelIsLitWhateverTheMachinesCulture()
        {
            exerciseParameters["WEIGHT_CHARGE"] = "0.25";
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("es-ES");
            try
            {
                StartPIScreen();
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }

            Assert.True(Highlighted("ChargeLevel/Charge25"));
        }

        [Fact]
        public void AChargeLevelClickedAfterItsCategoryIsClosedAndOpenedAgainIsTheOnlyOneLit()
        {
            exerciseParameters["WEIGHT_CHARGE"] = "0.75";
            var screen = new GameObject("PIScreen", typeof(RectTransform), typeof(HSCR_InGamePIScreen));
            HDES_PI_ChargeLevel level = ChargeLevelPanel(screen);
            Button category = Child<Button>(screen, "Cargo");
            level.categoryComponent = new AbstractHComponentDescriptor.InstructorCategoryComponent { CategoryButton = category, CategoryOptions = new[] { level.gameObject } };
            StartPIScreen(screen);
            Button cargo = GameObject.Find("PIScreen/Cargo").GetComponent<Button>();
            HDES_PI_ChargeLevel live = ((Component)gui.CurrentScreen).GetComponentInChildren<HDES_PI_ChargeLevel>(true);

            cargo.onClick.Invoke();
            cargo.onClick.Invoke();
            cargo.onClick.Invoke();
            Click(live.Charge100Button);

            Assert.Same(live.Charge100Button.spriteState.pressedSprite, ((Image)live.Charge100Button.targetGraphic).sprite);
            Assert.NotSame(live.Charge75Button.spriteState.pressedSprite, ((Image)live.Charge75Button.targetGraphic).sprite);
        }

        [Fact]
        public void ThePanelsStopListeningForNetworkErrorsOnceThePIScreenIsLeft()
        {
            StartPIScreen();
            Delegate Listeners() => (Delegate)typeof(NetworkMessageService).GetField("onNetError", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(messages);
            Assert.NotNull(Listeners());

            gui.ChangeScreen("LoadingSimulatorScreen");
            UnityPlayer.Frame();

            Assert.Null(Listeners());
        }

        #region Instructor command proxies

        /// <summary>
        /// The scene's services the input proxies use, as the other parts of the scene provide
        /// them: each records what it is asked; the input service reads a button down while it is
        /// in buttonsDown.
        /// </summary>
        public class ProxyServices : MonoInstaller
        {
            public readonly List<string> calls = new List<string>();
            public readonly HashSet<int> buttonsDown = new HashSet<int>();
            public readonly Dictionary<int, int> buttonReads = new Dictionary<int, int>();
            public NetworkMessageID spawnHandler;

            private Func<object[], object> Record(string name)
            {
                return a => { calls.Add(name + (a.Length > 0 ? " " + string.Join(" ", a) : "")); return null; };
            }

            public override void InstallBindings()
            {
                Container.Bind<IInputService>().FromInstance(Fake<IInputService>.With(("GetButtonDown", a =>
                {
                    int action = (int)a[0];
                    buttonReads[action] = buttonReads.TryGetValue(action, out int reads) ? reads + 1 : 1;
                    return buttonsDown.Contains(action);
                })));
                Container.Bind<ITrafficService>().FromInstance(Fake<ITrafficService>.With(("get_IsServiceReady", a => true), ("ClearTraffic", Record("ClearTraffic"))));
                Container.Bind<IEnvironmentService>().FromInstance(Fake<IEnvironmentService>.With(("get_IsServiceReady", a => true), ("NextDaytime", Record("NextDaytime"))));
                Container.Bind<ISpawnPointService>().FromInstance(Fake<ISpawnPointService>.With(("get_IsServiceReady", a => true), ("SpawnAt", Record("SpawnAt"))));
                Container.Bind<VehicleDynamics.IVehicleService>().FromInstance(Fake<VehicleDynamics.IVehicleService>.With());
                Container.Bind<INetworkMessageService>().FromInstance(Fake<INetworkMessageService>.With(
                    ("RegisterServerBroadcastOthers", Record("Broadcast")),
                    ("RegisterClientMessageHandler", a => { calls.Add("Handler " + a[0]); return spawnHandler = NetworkMessageID.Create(); }),
                    ("UnRegisterClientMessageHandler", a => { calls.Add(a[0] == spawnHandler ? "Unregister spawn handler" : "Unregister"); return null; })));
            }
        }

        [Fact]
        public void TheInstructorsInputProxiesAreOneEachInitialisedOnceTickedEachFrameAndTheSpawnProxyLetsGoAtTheSceneEnd()
        {
            var root = new GameObject("Scene");
            root.SetActive(false);
            ProxyServices services = root.AddComponent<ProxyServices>();
            SceneContext context = root.AddComponent<SceneContext>();
            context.Installers = new MonoInstaller[] { services, root.AddComponent<PIInputProxyInstaller>() };
            root.SetActive(true);
            DiContainer scene = context.Container;
            UnityPlayer.Frame();

            List<ITickable> ticked = scene.ResolveAll<ITickable>().Except(project.ResolveAll<ITickable>()).ToList();
            List<IInitializable> initialised = scene.ResolveAll<IInitializable>().Except(project.ResolveAll<IInitializable>()).ToList();
            Assert.Equal(3, ticked.Count);
            Assert.Equal(3, initialised.Count);
            Assert.Same(scene.Resolve<TrafficInput>(), Assert.Single(ticked.OfType<TrafficInput>()));
            Assert.Same(scene.Resolve<EnvironmentInput>(), Assert.Single(ticked.OfType<EnvironmentInput>()));
            Assert.Same(scene.Resolve<SpawnInput>(), Assert.Single(ticked.OfType<SpawnInput>()));
            Assert.Same(scene.Resolve<TrafficInput>(), Assert.Single(initialised.OfType<TrafficInput>()));
            Assert.Same(scene.Resolve<SpawnInput>(), Assert.Single(initialised.OfType<SpawnInput>()));
            Assert.Null(scene.TryResolve<MineSimCargoInput>());
            Assert.Equal(new[] { "Broadcast PI_SPAWNDISTANCE", "Broadcast PI_SPAWNRESPONSE", "Handler PI_SPAWNRESPONSE" }, services.calls.OrderBy(c => c));

            UnityPlayer.Run(2);
            services.calls.Clear();
            services.buttonsDown.UnionWith(new[] { RewiredActions.Traffic_Clean_Traffic, RewiredActions.Environment_ChangeDaytime, RewiredActions.Debug_SpawnStudentOn1 });
            UnityPlayer.Frame();
            services.buttonsDown.Clear();

            Assert.Equal(4, services.buttonReads[RewiredActions.Traffic_Clean_Traffic]);
            Assert.Equal(4, services.buttonReads[RewiredActions.Environment_ChangeDaytime]);
            Assert.Equal(4, services.buttonReads[RewiredActions.Debug_SpawnStudentOn1]);
            Assert.Equal(new[] { "ClearTraffic", "NextDaytime", "SpawnAt 1" }, services.calls.OrderBy(c => c));

            UnityEngine.Object.Destroy(root);
            UnityPlayer.Frame();

            Assert.Equal("Unregister spawn handler", services.calls.Last());
        }

        #endregion

        #region Menu widgets

        [Fact]
        public void TheExitEntryOfTheConfigurationMenuTellsTheSimulatorFsmAndQuitsTheApplication()
        {
            // The trainee's boot, its simulator FSM showing the bundles' refusal.
            DiContainer boot = BootTests.Boot();
            PlayMakerFSM fsm = boot.Resolve<ProductFsmFactory>().CreateSimulatorFsm().GetComponent<PlayMakerFSM>();
            Assert.Equal("Error", fsm.ActiveStateName);
            var entry = new GameObject("Exit", typeof(RectTransform));
            HWID_ConfigurationParameterHSelectionButton exit = entry.AddComponent<HWID_ConfigurationParameterHSelectionButton>();
            exit.ButtonTitle = Child<Text>(entry, "Title");
            exit.SelectionValueLabel = Child<Text>(entry, "Value");
            boot.InjectGameObject(entry);
            exit.ApplyData(new ConfigurationParam("EXIT", string.Empty, "Locution_Exit", string.Empty) { ButtonAction = "0" });
            Assert.Equal("Locution_Exit", exit.ButtonTitle.text);

            exit.OnPointerClick(new PointerEventData(EventSystem.current));

            Assert.Equal("End", fsm.ActiveStateName);
            Assert.False(UnityPlayer.QuitRequested);
            UnityPlayer.Run(30);
            Assert.True(UnityPlayer.QuitRequested);
        }

        #endregion

        #region Minimap

        /// <summary>
        /// The PI screen's minimap (camera 100 above its root, looking down with a half height of
        /// 80): its panel hands the map (200 x 200) to the minimap service, hidden until the
        /// cameras panel's minimap toggle shows it.
        /// </summary>
        private LogicMinimap StartMinimap()
        {
            StartPIScreen();
            var service = container.Resolve<IMiniMapService>();
            LogicMinimap minimap = service.MiniMap;
            minimap.MinimapCamera.aspect = 1f;
            Assert.True(service.IsServiceReady);
            Assert.False(minimap.MinimapCamera.enabled);
            Assert.False(minimap.MMUIRoot.gameObject.activeSelf);
            Live<Toggle>("Cameras/Minimap").isOn = true;
            Assert.True(minimap.MinimapCamera.enabled);
            Assert.True(minimap.MMUIRoot.gameObject.activeSelf);
            minimap.MMUIRoot.sizeDelta = new Vector2(200, 200);
            return minimap;
        }

        /// <summary>
        /// A point of interest of the scene gets its icon where the minimap camera sees it, and so
        /// does an object spawned later that carries a minimap item; the screen shown again shows
        /// them again.
        /// </summary>
        [Fact]
        public void ThePointsOfInterestAndTheSpawnedItemsArePlacedOnTheMinimapWhereTheyAreSeen()
        {
            var point = new GameObject("Tower").AddComponent<PointOfInterestDescriptor>();
            typeof(PointOfInterestDescriptor).GetField("_itemInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(point, new bl_MMItemInfo { Position = new Vector3(130, 5, 180), Size = 20, Color = Color.white });
            LogicMinimap minimap = StartMinimap();

            GameObject item = container.InstantiatePrefabResource("MinimapItem");
            item.transform.position = new Vector3(100, 0, 240);
            spawned(item);
            UnityPlayer.Run(10);

            Assert.Equal(2, minimap.MMUIRoot.childCount);
            RectTransform icon = (RectTransform)minimap.MMUIRoot.GetChild(0);
            Assert.NotNull(icon.GetComponent<Image>());
            // 30 right and 20 back of the centre, over a view 160 wide shown 200 wide.
            Assert.Equal(37.5f, icon.anchoredPosition.x, 3);
            Assert.Equal(-25f, icon.anchoredPosition.y, 3);
            RectTransform spawnedIcon = (RectTransform)minimap.MMUIRoot.GetChild(1);
            Assert.Equal(0f, spawnedIcon.anchoredPosition.x, 3);
            Assert.Equal(50f, spawnedIcon.anchoredPosition.y, 3);

            // The screen shown anew hands the map its new panel, which gets the same items.
            gui.ChangeScreen("LoadingSimulatorScreen");
            UnityPlayer.Frame();
            gui.ChangeScreen("InGamePIScreen");
            UnityPlayer.Frame();
            Assert.Same(((Component)gui.CurrentScreen).transform.Find("Minimap/Map"), minimap.MMUIRoot);
            Assert.Equal(2, minimap.MMUIRoot.childCount);
        }

        /// <summary>
        /// The trainee's simulation after the boot with the catalogue's truck, whose scenery holds
        /// a minimap item of its own; the scene shows the PI screen (its
        /// ChangeScreenInDecoratorScene) as a station that joined its session. The minimap (shown
        /// 200 x 200) places the truck's, a traffic car's and the scenery's items where its camera
        /// sees them, the driven truck's where its body is; the instructor's animal button, relayed
        /// by the trainee's host, spawns an animal crossing the road, and the spawn button puts the
        /// truck's body back at the spawn point.
        /// </summary>
        [Fact]
        public void TheSimulationsMinimapShowsTheTruckTheTrafficAndTheSceneryItemAndTheAnimalButtonSpawnsAnAnimal()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot);
            DiContainer scene = BootedSimulation.Load(boot, scenery =>
            {
                BootedSimulation.Objects(scenery);
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("MinimapItem")).transform.position = new Vector3(100f, 0f, 240f);
            });
            Assert.True(BootedSimulation.Loaded);
            // The PI screen is a station's that joined a simulator's session (the context names it).
            boot.Resolve<IContextService>().SetVariableValue(ContextParamKeys.PARAM_REMOTE_SERIAL_NUMBER, "SN-0042");
            var screen = new GameObject("ScreenChange");
            screen.SetActive(false);
            screen.AddComponent<ChangeScreenInDecoratorScene>().ScreenName = "InGamePIScreen";
            scene.InjectGameObject(screen);
            screen.SetActive(true);
            UnityPlayer.Frame();
            LogicMinimap minimap = scene.Resolve<IMiniMapService>().MiniMap;
            minimap.MinimapCamera.aspect = 1f;
            Live<Toggle>("Cameras/Minimap").isOn = true;
            minimap.MMUIRoot.sizeDelta = new Vector2(200, 200);
            var crossing = new List<TCrossingEntityType>();
            scene.Resolve<ITrafficService>().OnCrossingEntitySpawned += crossing.Add;
            // The truck driven off the road: the physics moves its body, a child of its root.
            Transform truck = ((TellaDor.Vehicles.BaseUserVehicle)scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle).Physics.transform;
            truck.position += new Vector3(10f, 0f, 40f);

            scene.Resolve<INetworkMessageService>().ServerSendMessageToAll(NetMessageType.PI_EVENT, new PIEventNetMessage(RewiredActions.Traffic_Animal));
            UnityPlayer.Run(200);

            // Where the camera looking down sees a point, on the map 200 wide for its view twice its half height.
            Vector3 centre = minimap.MinimapCamera.transform.position;
            Vector2 Seen(Vector3 target) => new Vector2(target.x - centre.x, target.z - centre.z) * (100f / minimap.MinimapCamera.orthographicSize);
            List<Vector2> icons = minimap.MMUIRoot.Cast<RectTransform>().Select(icon => icon.anchoredPosition).ToList();
            Transform car = UnityEngine.Object.FindObjectOfType<SMKTrafficAI>().transform;
            Assert.All(new[] { Seen(truck.position), Seen(car.position), Seen(new Vector3(100f, 0f, 240f)) },
                seen => Assert.Contains(icons, icon => Vector2.Distance(icon, seen) < 0.01f));
            Assert.Equal(new[] { TCrossingEntityType.animal }, crossing);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<CrossingEntityMovement>(), entity => entity.Type == TCrossingEntityType.animal);

            scene.Resolve<INetworkMessageService>().ServerSendMessageToAll(NetMessageType.PI_EVENT, new PIEventNetMessage(RewiredActions.Debug_SpawnStudentOn1));
            UnityPlayer.Run(10);
            Assert.Equal(scene.Resolve<ISpawnPointService>().CurrentSpawnPoint.CalculatedSpawnPoint, truck.position);
        }

        [Fact]
        public void ItemsOnTheLeftAndOnTheRightEdgeOfTheMapAreBothOffIt()
        {
            LogicMinimap minimap = StartMinimap();

            minimap.CreateNewItem(new bl_MMItemInfo { Position = new Vector3(20, 5, 200), Size = 20, Color = Color.white });
            minimap.CreateNewItem(new bl_MMItemInfo { Position = new Vector3(180, 5, 200), Size = 20, Color = Color.white });
            UnityPlayer.Frame();

            RectTransform left = (RectTransform)minimap.MMUIRoot.GetChild(0);
            RectTransform right = (RectTransform)minimap.MMUIRoot.GetChild(1);
            Assert.Equal(-100f, left.anchoredPosition.x, 3);
            Assert.Equal(100f, right.anchoredPosition.x, 3);
            Assert.Equal(right.sizeDelta, left.sizeDelta);
        }

        [Fact]
        public void TheMapDragsWithinTheSceneryAndZoomsBetweenItsHeights()
        {
            LogicMinimap minimap = StartMinimap();
            Camera camera = minimap.MinimapCamera;

            Input.SetMousePosition(new Vector3(0, 500, 0));
            minimap.DragArea.OnPointerDown(new PointerEventData(EventSystem.current));
            Input.SetMouseButton(0, true);
            // Twenty moves of 300 pixels to the left on a screen 1920 wide: 312.5 units.
            for (int x = 0; x >= -6000; x -= 300)
            {
                Input.SetMousePosition(new Vector3(x, 500, 0));
                UnityPlayer.Frame();
            }
            Input.SetMouseButton(0, false);
            // The on-screen zoom buttons: a press steps the height twice (its update and the one it ends in).
            for (int i = 0; i < 15; i++)
            {
                OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Camera_MinimapZoomIn), true);
                UnityPlayer.Run(2);
            }
            UnityPlayer.Run(200);

            // The map follows the drag (the view moves the other way) up to the scenery's radius.
            Assert.Equal(400f, minimap.transform.position.x, 2);
            Assert.Equal(200f, minimap.transform.position.z, 2);
            Assert.Equal(5f, camera.orthographicSize, 2);

            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Camera_MinimapZoomOut), true);
            UnityPlayer.Run(200);

            Assert.Equal(11f, camera.orthographicSize, 2);
        }

        #endregion

        #region Vehicle dashboards

        /// <summary>
        /// The lift dashboard screen in the simulation after the boot with the catalogue's rigid
        /// truck: the screen spawns the dashboard the truck's HUD data names and gives its
        /// descriptors their handlers, which read the scene's data bus (fed by the scene's data bus
        /// writer).
        /// </summary>
        private GameObject ShowTruckDashboard(out VehiclePhysics.VehicleBase truck)
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot, VehicleDatabase.MenuKey.Rigid_Truck);
            DiContainer scene = BootedSimulation.Load(boot);
            Assert.True(BootedSimulation.Loaded);
            truck = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.VehicleBase;
            var screen = new GameObject("LiftDashboard", typeof(RectTransform));
            screen.AddComponent<HSCR_LiftDashboard>();
            scene.InjectGameObject(screen);
            screen.GetComponent<HSCR_LiftDashboard>().ShowScreen(null);
            return screen.transform.GetChild(0).gameObject;
        }

        [Fact]
        public void TheSpeedNeedleFollowsTheVehicleSpeed()
        {
            GameObject shown = ShowTruckDashboard(out VehiclePhysics.VehicleBase truck);
            Transform pivot = shown.transform.Find("VelocityNeedle");
            Assert.NotNull(shown.GetComponent<TPVelocityHandler>());

            truck.speed = 60f / 3.6f;
            UnityPlayer.Run(500);

            Assert.Equal(240f, pivot.eulerAngles.z, 1);

            // Reversing reads as the same speed; past the dial's end the needle stays at it.
            truck.speed = -150f / 3.6f;
            UnityPlayer.Run(500);

            Assert.Equal(120f, pivot.eulerAngles.z, 1);
        }

        /// <summary>
        /// The cabin's handbrake pulled and its retarder lever at 2 (its first two switches on)
        /// light their telltales once the engine runs; the handbrake released puts its own out.
        /// </summary>
        [Fact]
        public void TheHandbrakeAndRetarderTelltalesLightOnTheCabinsLeversWhileTheEngineRuns()
        {
            GameObject shown = ShowTruckDashboard(out VehiclePhysics.VehicleBase truck);
            Image handBrake = shown.transform.Find("HandBrake").GetComponent<Image>();
            Image[] retarder = new[] { "RetarderLogo", "Retarder1", "Retarder2", "Retarder3" }.Select(level => shown.transform.Find(level).GetComponent<Image>()).ToArray();
            try
            {
                BabelInput.SetButtonValue(BabelSignal.HandBrake, 1f);
                BabelInput.SetButtonValue(BabelSignal.Retarder1, 1f);
                BabelInput.SetButtonValue(BabelSignal.Retarder2, 1f);
                UnityPlayer.Run(2);
                Assert.Equal(0f, handBrake.color.a);

                // The engine starts: the writer publishes it running.
                truck.data.Set(VehiclePhysics.Channel.Vehicle, 3, 1);
                UnityPlayer.Run(2);
                Assert.Equal(1f, handBrake.color.a);
                Assert.Equal(new[] { 1f, 1f, 1f, 0f }, retarder.Select(level => level.color.a));

                BabelInput.SetButtonValue(BabelSignal.HandBrake, 0f);
                UnityPlayer.Run(2);
                Assert.Equal(0f, handBrake.color.a);
            }
            finally
            {
                VehicleSystemsTests.ReleaseCabin();
            }
        }

        /// <summary>
        /// The cabin's key turned to contact with the engine stopped: the dashboard's lamps run
        /// their self-test (every lamp lit for two seconds), then show the truck's own state.
        /// </summary>
        [Fact]
        public void TheKeyAtContactRunsTheLampsSelfTestWhileTheEngineIsStopped()
        {
            GameObject shown = ShowTruckDashboard(out VehiclePhysics.VehicleBase truck);
            Image handBrake = shown.transform.Find("HandBrake").GetComponent<Image>();
            try
            {
                UnityPlayer.Run(2);
                Assert.Equal(0f, handBrake.color.a);

                BabelInput.SetButtonValue(BabelSignal.Key1, 1f);
                UnityPlayer.Run(3);
                Assert.Equal(1f, handBrake.color.a);

                UnityPlayer.Run(120);
                Assert.Equal(0f, handBrake.color.a);
            }
            finally
            {
                VehicleSystemsTests.ReleaseCabin();
            }
        }

        #endregion
    }
}
