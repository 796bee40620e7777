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
        private DiContainer container;
        private IGUIService gui;
        private readonly List<(NetMessageType type, BaseNetMessage message)> sent = new List<(NetMessageType, BaseNetMessage)>();
        private Action<NetError> onNetError;
        private readonly List<int> spawnedAt = new List<int>();
        private readonly Dictionary<string, string> exerciseParameters = new Dictionary<string, string>();
        private readonly Dictionary<string, string> contextVariables = new Dictionary<string, string>();
        private readonly List<bool> keyboardMap = new List<bool>();
        private FoscamConfigDB foscamDB;
        private readonly Sprite pressed;
        private readonly Sprite released;

        /// <summary>
        /// The GUI service of the instructor product, with the PI screen given registered as
        /// "PIScreen"; the network message service and the spawn point service, other parts of
        /// the program, record what they are asked.
        /// </summary>
        public InstructorStationTests()
        {
            UnityPlayer.Reset();
            Application.dataPath = DataPath();
            pressed = new Sprite();
            released = new Sprite();
        }

        private void StartPIScreen(GameObject screen, Action<DiContainer> bind = null)
        {
            Resources.Register("GUIManagerConfig", new TextAsset("<guimanager><screens><screen id=\"PIScreen\" prefabs=\"PIScreen\"/></screens><atlases/><popups/><anims/></guimanager>"));
            Resources.Register("PIScreen", screen);

            ProductModelFromFile product = ProductModelFromFile.Load("STPI", null);
            container = new DiContainer();
            container.Bind<IConfiguration>().FromInstance(Fake<IConfiguration>.With(
                ("get_ProductModel", a => product),
                ("get_FoscamConfigurationDB", a => foscamDB),
                ("GetStrValue", a => product.ProductParameters[(string)a[0]].value)));
            container.Bind<ILocalizationService>().FromInstance(Fake<ILocalizationService>.With(("Get", a => "<" + a[0] + ">")));
            container.Bind<IGlobalVRService>().FromInstance(Fake<IGlobalVRService>.With());
            container.Bind<IInputService>().FromInstance(Fake<IInputService>.With());
            container.Bind<IInputMapService>().FromInstance(Fake<IInputMapService>.With(("SetKeyboardMapEnabled", a => { keyboardMap.Add((bool)a[0]); return null; })));
            container.Bind<IBundleService>().FromInstance(Fake<IBundleService>.With());
            container.Bind<IContextService>().FromInstance(Fake<IContextService>.With(
                ("get_CurrentExerciseParameteres", a => exerciseParameters),
                ("GetVariableValue", a => contextVariables[(string)a[0]])));
            container.Bind<ISimulatorModes>().FromInstance(Fake<ISimulatorModes>.With(("get_Mode", a => Mode.Instructor)));
            container.Bind<List<Type>>().WithId("globalInitializationOrder").FromInstance(new List<Type>());
            container.Bind<ProductFsmFactory>().AsSingle();
            container.Bind<IErrorHandler>().FromInstance(Fake<IErrorHandler>.With());
            container.Bind<GlobalOrchestratorFromList>().AsSingle();
            container.Bind<INetworkMessageService>().FromInstance(Fake<INetworkMessageService>.With(
                ("ClientSendMessageToServer", a => { sent.Add(((NetMessageType)a[0], (BaseNetMessage)a[1])); return null; }),
                ("add_onNetError", a => { onNetError += (Action<NetError>)a[0]; return null; }),
                ("remove_onNetError", a => { onNetError -= (Action<NetError>)a[0]; return null; })));
            container.Bind<ISpawnPointService>().FromInstance(Fake<ISpawnPointService>.With(
                ("SpawnAt", a => { spawnedAt.Add((int)a[0]); return null; })));
            container.Bind<IEventHUB>().To<EventHUB>().AsSingle();
            container.Bind<IPOFactory>().To<POFactory>().AsSingle();
            container.Bind(typeof(IGlobalCameraService), typeof(IGlobalService)).To<GlobalCameraService>().AsSingle();
            DescriptorsToComponentsInstaller.Install(container);
            container.Bind(typeof(IGUIService), typeof(IGlobalService)).To<SimulatorGUIService>().FromPrefabResource("GUIService").AsSingle();
            bind?.Invoke(container);

            container.Resolve<IGlobalCameraService>().GlobalInitialization();
            gui = container.Resolve<IGUIService>();
            gui.GlobalInitialization();
            gui.ChangeScreen("PIScreen");
        }

        private static GameObject Screen(params GameObject[] panels)
        {
            var screen = new GameObject("PIScreen", typeof(RectTransform), typeof(HSCR_InGamePIScreen));
            foreach (GameObject panel in panels)
            {
                panel.transform.SetParent(screen.transform, false);
            }
            return screen;
        }

        /// <summary>
        /// A panel button: a toggle whose image shows the pressed sprite while it is highlighted,
        /// with the descriptor given.
        /// </summary>
        private Toggle Button<TDescriptor>(GameObject panel, string name, Action<TDescriptor> set = null) where TDescriptor : AbstractHComponentDescriptor
        {
            var button = new GameObject(name, typeof(RectTransform), typeof(Image));
            button.transform.SetParent(panel.transform, false);
            Toggle toggle = button.AddComponent<Toggle>();
            toggle.spriteState = new SpriteState { pressedSprite = pressed, disabledSprite = released };
            TDescriptor descriptor = button.AddComponent<TDescriptor>();
            set?.Invoke(descriptor);
            return toggle;
        }

        private static T Live<T>(string path) where T : Component
        {
            return GameObject.Find(path).GetComponent<T>();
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
            return ((Image)Live<Toggle>(path).targetGraphic).sprite != null && Live<Toggle>(path).spriteState.pressedSprite == ((Image)Live<Toggle>(path).targetGraphic).sprite;
        }

        private GameObject ChargeLevelPanel()
        {
            var panel = new GameObject("ChargeLevel", typeof(RectTransform));
            int[] actions = { RewiredActions.Cargo_Weight0, RewiredActions.Cargo_Weight25, RewiredActions.Cargo_Weight50, RewiredActions.Cargo_Weight75, RewiredActions.Cargo_Weight100 };
            string[] names = { "Charge00", "Charge25", "Charge50", "Charge75", "Charge100" };
            var buttons = new Toggle[5];
            for (int i = 0; i < 5; i++)
            {
                int action = actions[i];
                buttons[i] = Button<HDES_PI_Value>(panel, names[i], d => d.actionId = action);
            }
            HDES_PI_ChargeLevel level = panel.AddComponent<HDES_PI_ChargeLevel>();
            level.Charge00Button = buttons[0];
            level.Charge25Button = buttons[1];
            level.Charge50Button = buttons[2];
            level.Charge75Button = buttons[3];
            level.Charge100Button = buttons[4];
            return panel;
        }

        [Fact]
        public void APanelButtonSendsItsActionToTheSimulatorAndThePanelHighlightsIt()
        {
            exerciseParameters["WEIGHT_CHARGE"] = "0";
            StartPIScreen(Screen(ChargeLevelPanel()));
            var screen = (AbstractHScreen)gui.CurrentScreen;
            Assert.IsType<HSCR_InGamePIScreen>(screen);
            Assert.Same(gui.GetMonitors[1].transform, screen.transform.parent);
            Assert.True(Highlighted("PIScreen/ChargeLevel/Charge00"));

            Click(Live<HCOM_PI_Value>("PIScreen/ChargeLevel/Charge50"));

            var (type, message) = Assert.Single(sent);
            Assert.Equal(NetMessageType.PI_EVENT, type);
            Assert.Equal(RewiredActions.Cargo_Weight50, ((PIEventNetMessage)message).actionId);
            Assert.True(Highlighted("PIScreen/ChargeLevel/Charge50"));
            Assert.False(Highlighted("PIScreen/ChargeLevel/Charge00"));
        }

        [Fact]
        public void AHeldActionIsSentAgainWhenItsTimeIsUpUnlessAnotherClickEndsItFirst()
        {
            var panel = new GameObject("Modifiers", typeof(RectTransform));
            Button<HDES_PI_Value>(panel, "Oil", d => { d.actionId = RewiredActions.Environment_Oil; d.pressedTime = 0.5f; });
            StartPIScreen(Screen(panel));
            HCOM_PI_Value oil = Live<HCOM_PI_Value>("PIScreen/Modifiers/Oil");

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

        [Fact]
        public void TheInstructorScreenBuildsTheTraineeVehiclesEventsPanelOnceThatVehicleArrives()
        {
            exerciseParameters["WEIGHT_CHARGE"] = "0";
            VehicleDatabase.UserVehicleHelper truck = Truck(eventsPanel: Screen(ChargeLevelPanel()));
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
            Assert.Equal(RewiredActions.Cargo_Weight100, ((PIEventNetMessage)Assert.Single(sent).message).actionId);
            Assert.True(((Image)instructorScreen.GetComponentsInChildren<Toggle>()[4].targetGraphic).sprite == pressed);
        }

        [Fact]
        public void TheTelemetryPanelShowsTheTraineeVehiclesPanelOnceTheVehicleServiceIsReady()
        {
            var telemetryPanel = new GameObject("TelemetryPanel", typeof(RectTransform));
            Button<HDES_PI_Value>(telemetryPanel, "Gear", d => d.actionId = RewiredActions.Cargo_Weight0);
            VehicleDatabase.UserVehicleHelper truck = Truck(telemetryPanel: telemetryPanel);
            var panel = new GameObject("Telemetry", typeof(RectTransform));
            HDES_PI_Telemetry telemetry = panel.AddComponent<HDES_PI_Telemetry>();
            telemetry.TelemetryCanvasGroup = Child<CanvasGroup>(panel, "Group");
            Child<RectTransform>(telemetry.TelemetryCanvasGroup.gameObject, "Sample");
            var globalTelemetry = new GlobalTelemetryService();
            VehicleDynamics.IVehicleService vehicles = Fake<VehicleDynamics.IVehicleService>.With(
                ("get_RemoteMotorVehicle", a => Fake<TellaDor.Vehicles.IRemoteVehicleHelper>.With()),
                ("get_RemoteStaticInfo", a => truck));
            StartPIScreen(Screen(panel), c =>
            {
                c.Bind<IGlobalTelemetryService>().FromInstance(globalTelemetry);
                c.Bind<IVehicleDatabaseService>().FromInstance(Fake<IVehicleDatabaseService>.With());
                c.Bind<TellaDor.Services.Replay.ReplayFileManager>().AsSingle();
            });
            Transform group = GameObject.Find("PIScreen/Telemetry/Group").transform;
            Assert.Equal("Sample", group.GetChild(0).name);

            container.Resolve<IEventHUB>().Publish(vehicles);

            Assert.Same(truck.HudData, globalTelemetry.VehicleInfo);
            Assert.Equal(1, group.childCount);
            HCOM_PI_Value gear = group.GetComponentInChildren<HCOM_PI_Value>();
            Assert.Same(gui.CurrentScreen, gear.ParentScreen);
            Click(gear);
            Assert.Equal(NetMessageType.PI_EVENT, Assert.Single(sent).type);
        }

        [Fact]
        public void ASpawnPointRefusedBySimulatorPutsThePanelBackOnThePreviousPoint()
        {
            exerciseParameters["SPAWN_POINT"] = "3";
            var panel = new GameObject("Spawn", typeof(RectTransform));
            var buttons = new Toggle[8];
            for (int i = 0; i < 8; i++)
            {
                int index = i + 1;
                buttons[i] = Button<HDES_PI_SpawnValue>(panel, "Spawn" + index, d => d.SpawnPointIndex = index);
            }
            HDES_PI_Spawn spawn = panel.AddComponent<HDES_PI_Spawn>();
            spawn.Spawn1Button = buttons[0];
            spawn.Spawn2Button = buttons[1];
            spawn.Spawn3Button = buttons[2];
            spawn.Spawn4Button = buttons[3];
            spawn.Spawn5Button = buttons[4];
            spawn.Spawn6Button = buttons[5];
            spawn.Spawn7Button = buttons[6];
            spawn.Spawn8Button = buttons[7];
            StartPIScreen(Screen(panel));
            Toggle second = Live<Toggle>("PIScreen/Spawn/Spawn2");
            Toggle fifth = Live<Toggle>("PIScreen/Spawn/Spawn5");
            Assert.True(Live<Toggle>("PIScreen/Spawn/Spawn3").isOn);

            Click(second);
            second.isOn = false;
            Click(fifth);
            onNetError(NetError.TRAFFIC);

            Assert.Equal(new[] { 2, 5 }, spawnedAt);
            Assert.False(second.isOn);

            onNetError(NetError.SPAWN);

            Assert.True(second.isOn);
        }

        [Fact]
        public void CollisionsTurnedOnAndRefusedBySimulatorShowOffAgain()
        {
            var panel = new GameObject("Collision", typeof(RectTransform));
            HDES_PI_InstructorCollision collision = panel.AddComponent<HDES_PI_InstructorCollision>();
            collision.EnableButton = Button<HDES_PI_PhysicsButton>(panel, "Enable", d => d.activatePhysics = true);
            collision.DisableButton = Button<HDES_PI_PhysicsButton>(panel, "Disable", d => d.activatePhysics = false);
            StartPIScreen(Screen(panel));
            Toggle enable = Live<Toggle>("PIScreen/Collision/Enable");
            Toggle disable = Live<Toggle>("PIScreen/Collision/Disable");
            Assert.True(disable.isOn);
            disable.isOn = false;

            Click(enable);

            var (type, message) = Assert.Single(sent);
            Assert.Equal(NetMessageType.PI_PHYSICS_CHANGE, type);
            Assert.True(((PIPhysicsChangeNetMessage)message).nextStatus);
            Assert.True(enable.isOn);

            onNetError(NetError.NETPHYSICS);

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
            foscamDB = new FoscamConfigDB { Parameters = new[] { new FoscamConfigParam("SN-7", "cab", "secret", "127.0.0.1", "554") } };
            contextVariables["Remote_Serial_Number"] = "SN-7\0\0";
            var panel = new GameObject("CamStreaming", typeof(RectTransform));
            HDES_PI_CamStreaming streaming = panel.AddComponent<HDES_PI_CamStreaming>();
            streaming.infoText = Child<Text>(panel, "Info");
            streaming.infoGO = streaming.infoText.gameObject;
            streaming.infoGO.SetActive(false);
            streaming.PlayVlc = Child<PlayVLC>(panel, "Video");
            streaming.PlayVlc.videoView = Child<Image>(streaming.PlayVlc.gameObject, "View").gameObject;
            StartPIScreen(Screen(panel));
            var orchestrator = container.Resolve<GlobalOrchestratorFromList>();
            PlayVLC video = Live<PlayVLC>("PIScreen/CamStreaming/Video");

            orchestrator.OnGoToSimulation();

            Assert.Equal("rtsp://cab:secret@127.0.0.1:554/videoSub", video.Url);
            Assert.True(video.videoView.activeSelf);

            orchestrator.OnBackFromSimulation();

            Assert.Null(video.Url);
            Assert.False(video.videoView.activeSelf);
            Assert.Equal("<Locution_0860>", Live<Text>("PIScreen/CamStreaming/Info").text);
        }

        [Fact]
        public void TheWebPanelOpensTheTrainingServerPageAndSwitchesWithTheTelemetryView()
        {
            var panel = new GameObject("Socrates", typeof(RectTransform));
            HDES_PI_SocratesAndTelemetryPanel web = panel.AddComponent<HDES_PI_SocratesAndTelemetryPanel>();
            web.SwitchButton = Child<Button>(panel, "Switch");
            web.SwitchMenu = Child<RectTransform>(panel, "Menu").gameObject;
            web.SocratesToggle = Child<MultiImageToggle>(web.SwitchMenu, "Web");
            web.TelemetryAndCamToggle = Child<MultiImageToggle>(web.SwitchMenu, "Telemetry");
            web.TitleText = Child<Text>(panel, "Title");
            web.BackNavigationButton = Child<Button>(panel, "Back");
            web.ForwardNavigationButton = Child<Button>(panel, "Forward");
            web.NavigationSeparator = Child<RectTransform>(panel, "Separator").gameObject;
            web.SocratesBrowserGroup = Child<CanvasGroup>(panel, "Browser");
            web.SocratesBrowserGroup.gameObject.AddComponent<Browser>();
            web.SocratesBrowserGroup.gameObject.AddComponent<SMKBrowserUI>();
            web.TelemetryCamGroup = Child<CanvasGroup>(panel, "TelemetryCam");
            StartPIScreen(Screen(panel));
            UnityPlayer.Frame();
            Assert.Equal("http://localhost:8080/socrates", Live<Browser>("PIScreen/Socrates/Browser").Url);
            Assert.Equal("<Locution_0677>", Live<Text>("PIScreen/Socrates/Title").text);
            Assert.Equal(0f, Live<CanvasGroup>("PIScreen/Socrates/Browser").alpha);

            Live<Button>("PIScreen/Socrates/Switch").onClick.Invoke();
            Live<MultiImageToggle>("PIScreen/Socrates/Menu/Web").isOn = true;

            Assert.Equal("<Locution_0676>", Live<Text>("PIScreen/Socrates/Title").text);
            Assert.Equal(1f, Live<CanvasGroup>("PIScreen/Socrates/Browser").alpha);
            Assert.False(GameObject.Find("PIScreen/Socrates/TelemetryCam"));
            Assert.False(GameObject.Find("PIScreen/Socrates/Menu"));

            Live<SMKBrowserUI>("PIScreen/Socrates/Browser").OnPointerDown(new PointerEventData(EventSystem.current));
            UnityPlayer.Frame();
            Input.SetMouseButton(0, true);
            UnityPlayer.Frame();

            Assert.Equal(new[] { false, true }, keyboardMap);
        }

        [Fact]
        public void ThePOCameraMirrorsThePIChoiceWhileCloneIsOnAndAPOChoiceEndsTheClone()
        {
            bool cloneView = true;
            var cameraCalls = new List<string>();
            var panel = new GameObject("Cameras", typeof(RectTransform));
            HDES_PI_GeneralCamera cameras = panel.AddComponent<HDES_PI_GeneralCamera>();
            Toggle CameraButton(string name, CAMERA_TYPES type, APPLY_ON_CAMERA on, bool student = false, bool clone = false)
            {
                return Button<HDES_PI_CameraButton>(panel, name, d => { d.CameraButtonType = type; d.ApplyOnCamera = on; d.ShowStudentCamera = student; d.IsCloneButton = clone; });
            }
            cameras.NextStudentCameraPISelectable = CameraButton("StudentPI", CAMERA_TYPES.EXTERNAL_CAMERA, APPLY_ON_CAMERA.PI_CAMERA, true);
            cameras.NextStudentCameraPOSelectable = CameraButton("StudentPO", CAMERA_TYPES.EXTERNAL_CAMERA, APPLY_ON_CAMERA.PO_CAMERA, true);
            cameras.DrivingCameraPISelectable = CameraButton("DrivingPI", CAMERA_TYPES.DRIVING_CAMERA, APPLY_ON_CAMERA.PI_CAMERA);
            cameras.DrivingCameraPOSelectable = CameraButton("DrivingPO", CAMERA_TYPES.DRIVING_CAMERA, APPLY_ON_CAMERA.PO_CAMERA);
            cameras.FreeCameraPISelectable = CameraButton("FreePI", CAMERA_TYPES.FREE_CAMERA, APPLY_ON_CAMERA.PI_CAMERA);
            cameras.FreeCameraPOSelectable = CameraButton("FreePO", CAMERA_TYPES.FREE_CAMERA, APPLY_ON_CAMERA.PO_CAMERA);
            cameras.CloneCameraSelectable = CameraButton("Clone", CAMERA_TYPES.EXTERNAL_CAMERA, APPLY_ON_CAMERA.BOTH, clone: true);
            Func<object[], object> Call(string name)
            {
                return a => { cameraCalls.Add(name + " " + a[0]); return null; };
            }
            StartPIScreen(Screen(panel), c =>
            {
                c.Bind<VehicleDynamics.IVehicleService>().FromInstance(Fake<VehicleDynamics.IVehicleService>.With());
                c.Bind<IAWSPIPOCameraService>().FromInstance(Fake<IAWSPIPOCameraService>.With(
                    ("get_CloneView", a => cloneView),
                    ("set_CloneView", a => { cloneView = (bool)a[0]; return null; }),
                    ("ActivateFreeCamera", Call("Free")),
                    ("ChangeToLocalDrivingCamera", Call("Driving")),
                    ("NextRemoteExternalCamera", Call("Student"))));
            });
            Assert.True(Live<Toggle>("PIScreen/Cameras/DrivingPO").isOn);
            Assert.True(Highlighted("PIScreen/Cameras/Clone"));

            Click(Live<Toggle>("PIScreen/Cameras/FreePI"));

            Assert.Equal(new[] { "Free BOTH" }, cameraCalls);
            Assert.True(Live<Toggle>("PIScreen/Cameras/FreePO").isOn);

            Click(Live<Toggle>("PIScreen/Cameras/DrivingPO"));

            Assert.Equal("Driving PO_CAMERA", cameraCalls[1]);
            Assert.True(Live<Toggle>("PIScreen/Cameras/DrivingPO").isOn);
            Assert.False(cloneView);
            Assert.False(Live<Toggle>("PIScreen/Cameras/Clone").isOn);
            Assert.False(Highlighted("PIScreen/Cameras/Clone"));

            Click(Live<Toggle>("PIScreen/Cameras/StudentPI"));

            Assert.Equal("Student PI_CAMERA", cameraCalls[2]);
            Assert.False(Live<Toggle>("PIScreen/Cameras/StudentPO").isOn);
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
                Container.Bind<ISimulatorModes>().FromInstance(Fake<ISimulatorModes>.With());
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
            ProductModelFromFile product = ProductModelFromFile.Load("ST", "ES");
            SMKMonoInstaller.Configuration = Fake<IConfiguration>.With(("get_ProductModel", a => product));
            var root = new GameObject("Scene");
            root.SetActive(false);
            ProxyServices services = root.AddComponent<ProxyServices>();
            SceneContext context = root.AddComponent<SceneContext>();
            context.Installers = new MonoInstaller[] { services, root.AddComponent<PIInputProxyInstaller>() };
            root.SetActive(true);
            DiContainer scene = context.Container;
            UnityPlayer.Frame();

            List<ITickable> ticked = scene.ResolveAll<ITickable>();
            List<IInitializable> initialised = scene.ResolveAll<IInitializable>();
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
            ProductModelFromFile product = ProductModelFromFile.Load("ST", "ES");
            var fsmOwner = new GameObject("SimulatorFSM");
            fsmOwner.AddComponent<PlayMakerFSM>().LoadDefinition("<fsm name=\"Simulator\" start=\"Menu\"><state name=\"Menu\"><transition event=\"Exit\" to=\"End\"/></state><state name=\"End\"/></fsm>");
            Resources.Register("SimulatorFSM", fsmOwner);
            container = new DiContainer();
            container.Bind<IConfiguration>().FromInstance(Fake<IConfiguration>.With(("get_ProductModel", a => product)));
            container.Bind<ILocalizationService>().FromInstance(Fake<ILocalizationService>.With(("Get", a => "<" + a[0] + ">")));
            container.Bind<IGUIService>().FromInstance(Fake<IGUIService>.With());
            container.Bind<IContextService>().FromInstance(Fake<IContextService>.With());
            container.Bind<IEventHUB>().To<EventHUB>().AsSingle();
            container.Bind<ProductFsmFactory>().AsSingle();
            var coroutines = new GameObject("Coroutines").AddComponent<CoroutineService>();
            coroutines.OnServiceReady += service => { };
            coroutines.GlobalInitialization();
            container.Bind<ICoroutineService>().FromInstance(coroutines);
            var entry = new GameObject("Exit", typeof(RectTransform));
            HWID_ConfigurationParameterHSelectionButton exit = entry.AddComponent<HWID_ConfigurationParameterHSelectionButton>();
            exit.ButtonTitle = Child<Text>(entry, "Title");
            exit.SelectionValueLabel = Child<Text>(entry, "Value");
            container.InjectGameObject(entry);
            PlayMakerFSM fsm = container.Resolve<ProductFsmFactory>().CreateSimulatorFsm().GetComponent<PlayMakerFSM>();
            UnityPlayer.Frame();
            Assert.Equal("Menu", fsm.ActiveStateName);
            exit.ApplyData(new ConfigurationParam("EXIT", string.Empty, "Locution_Exit", string.Empty) { ButtonAction = "0" });
            Assert.Equal("<Locution_Exit>", exit.ButtonTitle.text);

            exit.OnPointerClick(new PointerEventData(EventSystem.current));

            Assert.Equal("End", fsm.ActiveStateName);
            Assert.False(UnityPlayer.QuitRequested);
            UnityPlayer.Run(30);
            Assert.True(UnityPlayer.QuitRequested);
        }

        #endregion

        #region Minimap

        private LogicMinimap minimap;
        private readonly Dictionary<int, Action<InputEventData>> zoomAxes = new Dictionary<int, Action<InputEventData>>();

        /// <summary>
        /// The minimap of the data (camera 100 above its root, looking down with a half height of
        /// 80) in a simulation after the boot, over a scenery of radius 300 centred at (100, 0,
        /// 200), its service bound by the scene's installer; the in-game minimap panel's handler
        /// hands it the map (200 x 200), hidden until shown. The cabin's input hands the zoom axes.
        /// </summary>
        private void StartMinimap()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot);
            container = BootedSimulation.Load(boot, scenery =>
            {
                BootedSimulation.Objects(scenery);
                scenery.SceneryCentre = new Vector3(100, 0, 200);
                scenery.SceneryRadius = 300;
            }, c => c.Bind<IInputService>().FromInstance(Fake<IInputService>.With(
                ("get_IsServiceReady", a => true),
                ("SubscribeAxis", a => { zoomAxes[(int)a[1]] = (Action<InputEventData>)a[0]; return null; }))));
            var service = container.Resolve<IMiniMapService>();
            minimap = service.MiniMap;
            minimap.MinimapCamera.aspect = 1f;

            GameObject panel = container.InstantiatePrefabResource("MinimapPanel");
            container.InstantiateComponent<HCOM_IG_MinimapPanel>(panel).InitializeComponent(null, panel.GetComponent<HDES_IG_MinimapPanel>());
            Assert.True(service.IsServiceReady);
            Assert.False(minimap.MinimapCamera.enabled);
            service.EnableMiniMap(true);
            minimap.MMUIRoot.sizeDelta = new Vector2(200, 200);
        }

        [Fact]
        public void AnItemIsPlacedOnTheMinimapWhereItsWorldPositionIsSeen()
        {
            StartMinimap();

            minimap.CreateNewItem(new bl_MMItemInfo { Position = new Vector3(130, 5, 180), Size = 20, Color = Color.white });
            UnityPlayer.Frame();

            RectTransform icon = (RectTransform)minimap.MMUIRoot.GetChild(0);
            Assert.NotNull(icon.GetComponent<Image>());
            // 30 right and 20 back of the centre, over a view 160 wide shown 200 wide.
            Assert.Equal(37.5f, icon.anchoredPosition.x, 3);
            Assert.Equal(-25f, icon.anchoredPosition.y, 3);
        }


        [Fact]
        public void TheMapDragsWithinTheSceneryAndZoomsBetweenItsHeights()
        {
            StartMinimap();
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
            for (int i = 0; i < 30; i++)
            {
                zoomAxes[RewiredActions.Camera_MinimapZoomIn](default);
            }
            UnityPlayer.Run(200);

            // The map follows the drag (the view moves the other way) up to the scenery's radius.
            Assert.Equal(400f, minimap.transform.position.x, 2);
            Assert.Equal(200f, minimap.transform.position.z, 2);
            Assert.Equal(5f, camera.orthographicSize, 2);

            zoomAxes[RewiredActions.Camera_MinimapZoomOut](default);
            UnityPlayer.Run(200);

            Assert.Equal(8f, camera.orthographicSize, 2);
        }

        #endregion

        #region Vehicle dashboards

        private IDataBusService bus;

        /// <summary>
        /// The lift dashboard screen of the catalogue's rigid truck: the screen spawns the dashboard
        /// its HUD data names and gives its descriptors their handlers, which read the scene's data
        /// bus.
        /// </summary>
        private GameObject ShowTruckDashboard()
        {
            var truck = new VehicleDatabase.UserVehicleHelper();
            truck.Init(Resources.Load<GameObject>("VehicleDatabase").GetComponent<VehicleDatabase.DataModel.DataModelManager>().userData, VehicleDatabase.UserVehicleId.Rigid_Truck);
            var vehicleRoot = new GameObject("Truck");

            container = new DiContainer();
            container.Bind<IGUIService>().FromInstance(Fake<IGUIService>.With());
            container.Bind<ILocalizationService>().FromInstance(Fake<ILocalizationService>.With());
            container.Bind<IGlobalVRService>().FromInstance(Fake<IGlobalVRService>.With());
            container.Bind<IInputService>().FromInstance(Fake<IInputService>.With(("get_IsServiceReady", a => true)));
            container.Bind<IVehicleWiperManager>().FromInstance(Fake<IVehicleWiperManager>.With());
            container.Bind<IVehicleDatabaseService>().FromInstance(Fake<IVehicleDatabaseService>.With());
            container.Bind<VehicleDynamics.IVehicleService>().FromInstance(Fake<VehicleDynamics.IVehicleService>.With(
                ("get_StaticInfo", a => truck),
                ("get_MainVehicle", a => Fake<TellaDor.Vehicles.IUserVehicle>.With(("AddChild", a2 => { ((Transform)a2[0]).SetParent(vehicleRoot.transform, false); return null; })))));
            var coroutines = new GameObject("Coroutines").AddComponent<CoroutineService>();
            coroutines.OnServiceReady += service => { };
            coroutines.GlobalInitialization();
            container.Bind<ICoroutineService>().FromInstance(coroutines);
            // No product here: the services' instance counts start from an empty order.
            SMKMonoInstaller.Configuration = null;
            container.Bind<ServiceHelper>().AsSingle();
            container.Bind<IDataBusService>().To<LiveDataBusService>().FromNewComponentOnNewGameObject().AsSingle();
            bus = container.Resolve<IDataBusService>();
            UnityPlayer.Frame();
            bus.InitializeInScene(null);
            DescriptorsToComponentsInstaller.Install(container);

            var screen = new GameObject("LiftDashboard", typeof(RectTransform));
            screen.AddComponent<HSCR_LiftDashboard>();
            container.InjectGameObject(screen);
            screen.GetComponent<HSCR_LiftDashboard>().ShowScreen(null);
            return screen.transform.GetChild(0).gameObject;
        }

        [Fact]
        public void TheSpeedNeedleFollowsTheVehicleSpeed()
        {
            GameObject shown = ShowTruckDashboard();
            Transform pivot = shown.transform.Find("VelocityNeedle");
            Assert.NotNull(shown.GetComponent<TPVelocityHandler>());

            bus.Write(DataBusKey.Velocity, 60f);
            UnityPlayer.Run(500);

            Assert.Equal(240f, pivot.eulerAngles.z, 1);

            // Reversing reads as the same speed; past the dial's end the needle stays at it.
            bus.Write(DataBusKey.Velocity, -150f);
            UnityPlayer.Run(500);

            Assert.Equal(120f, pivot.eulerAngles.z, 1);
        }

        [Fact]
        public void TheHandbrakeTelltaleLightsOnItsSignalWhileTheEngineRuns()
        {
            GameObject shown = ShowTruckDashboard();
            Image handBrake = shown.transform.Find("HandBrake").GetComponent<Image>();

            bus.Write(DataBusKey.HandBrake, true);
            Assert.Equal(0f, handBrake.color.a);

            bus.Write(DataBusKey.EngineRunning, true);
            Assert.Equal(1f, handBrake.color.a);

            bus.Write(DataBusKey.HandBrake, false);
            Assert.Equal(0f, handBrake.color.a);
        }

        #endregion
    }
}
