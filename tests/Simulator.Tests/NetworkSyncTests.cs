using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using System.Threading;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// Networking between stations: each station is the network part of the program (the network
    /// and message services bound and initialised as the start does). The other machine is this
    /// assembly, the project and the stand-ins loaded again in a load context of their own, so its
    /// engine, network and services are apart, and both talk over loopback.
    /// </summary>
    [Collection("Unity")]
    public class NetworkSyncTests : IDisposable
    {
        #region Station

        /// <summary>
        /// One station's program, in each load context its own.
        /// </summary>
        public static class NetStation
        {
            /// <summary>
            /// This station's container (in each load context its own).
            /// </summary>
            public static DiContainer Station;

            /// <summary>
            /// Text a station's handler wrote down, read from the other context.
            /// </summary>
            public static string Received;

            /// <summary>
            /// Composes and starts a station: the global services as the start binds them (the
            /// project context), started in their order up to the network service; the network
            /// mode and the white list are the configuration's settings, the exercise parameters
            /// the context's.
            /// </summary>
            public static void StartStation(string mode, int udpPort, Dictionary<string, string> exerciseParameters,
                string[] whiteList = null)
            {
                Received = null;
                Station = ProjectServices.Make(null, udpPort);
                var configuration = Station.Resolve<IConfiguration>();
                configuration.SetStrValue("Configuration_NetworkMode", mode);
                if (whiteList != null)
                {
                    configuration.SetStrValue("Debug_NetworkWhiteList", "");
                    configuration.ConfigurationParametersDB.GetParamByID("Debug_NetworkWhiteList").Values =
                        whiteList.Select(ip => new ConfigurationParamValue { Value = ip }).ToArray();
                }
                Station.Resolve<IContextService>().ValidateParameters(exerciseParameters);
                ProjectServices.StartUpTo(Station, typeof(INetworkService));
            }

            /// <summary>
            /// The station's simulation scene, added as the scenery's scene adds it: its context
            /// with the given installers (made on its object).
            /// </summary>
            public static DiContainer LoadScene(Func<GameObject, MonoInstaller[]> installers)
            {
                SceneManager.RegisterScene("SimulationScene", () =>
                {
                    var contextObject = new GameObject("SceneContext");
                    contextObject.AddComponent<SceneContext>().Installers = installers(contextObject);
                });
                SceneManager.LoadScene("SimulationScene", LoadSceneMode.Additive);
                UnityPlayer.Frame();
                return UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
            }

            public static void StartHost()
            {
                StartStation("HOST", TestPorts.OtherUdp, new Dictionary<string, string>());
            }

            public static void AnnounceSession()
            {
                Station.Resolve<INetworkService>().StartDiscovery("Ann Lee", "FREE", "SN-1");
            }

            public static void StopAnnouncing()
            {
                Station.Resolve<INetworkService>().StopDiscovery();
            }

            /// <summary>
            /// The crate prefab both stations know: a networked object with a lid, its parts
            /// synced by TransformSync, registered as spawnable.
            /// </summary>
            public static void RegisterCrate()
            {
                var crate = new GameObject("Crate");
                crate.AddComponent<NetworkIdentity>();
                var lid = new GameObject("Lid");
                lid.transform.SetParent(crate.transform, false);
                NetAuthorityBehaviour.AddBehaviour<TransformSync>(crate).AddTransform(lid.transform, true);
                Resources.Register("Crate", crate);
                Station.Resolve<INetworkService>().RegisterSpawnableObject(crate);
            }

            /// <summary>
            /// Host side: a crate in the scene, spawned by the network service.
            /// </summary>
            public static void SpawnCrate()
            {
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Crate"));
                Station.Resolve<INetworkService>().SpawnSceneObjects();
            }

            /// <summary>
            /// The crate's root position and lid rotation, as this station shows them.
            /// </summary>
            public static string DescribeCrate()
            {
                TransformSync sync = UnityEngine.Object.FindObjectOfType<TransformSync>();
                return sync == null ? null : Describe(sync.transform.localPosition, sync.transform.Find("Lid").localRotation);
            }

            /// <summary>
            /// The session manager of the station's simulation scene (the orchestrator installer's)
            /// in the given simulator mode, initialised in the scene; a PI closed notice is written down.
            /// </summary>
            public static NetworkSessionManager StartSessionManager(bool instructor)
            {
                Station.Resolve<ISimulatorModes>().Mode = instructor ? Mode.Instructor : Mode.Simulation;
                DiContainer scene = LoadScene(o => new MonoInstaller[] { o.AddComponent<OrchestratorInstaller>() });
                scene.Resolve<PIClosedNetSessionSignal>().Listen(() => Received = "PI closed");
                var manager = scene.Resolve<NetworkSessionManager>();
                manager.InitializeInScene();
                return manager;
            }

            public static void StartSimulationSessionManager()
            {
                StartSessionManager(false);
            }

            /// <summary>
            /// Writes down each network error this station is told of.
            /// </summary>
            public static void ListenForErrors()
            {
                Received = "";
                Station.Resolve<INetworkMessageService>().onNetError += error => Received += error + ";";
            }

            public static void Frame()
            {
                UnityPlayer.Frame();
            }

            /// <summary>
            /// Stops what the station ran (its network among it).
            /// </summary>
            public static void Shutdown()
            {
                UnityPlayer.Reset();
            }

            /// <summary>
            /// The instructor station as its product boots it (the licence refusal ends its flow).
            /// </summary>
            public static void BootInstructor()
            {
                BootTests.Boot("STPI", TestPorts.OtherUdp);
                Station = ProjectContext.Instance.Container;
                Received = null;
            }

            /// <summary>
            /// Asks the host for its exercise through the net exercise configuration plugin, as the
            /// instructor's scene does; the exercise received is written down (its id, title, template,
            /// whether that is this station's own template, its parameters, whether they became the context's).
            /// </summary>
            public static void RequestExercise()
            {
                var plugin = new NetExerciseConfigurationPlugin();
                Station.Inject(plugin);
                plugin.OnPluginInitialized += p => Received = Describe(plugin.ExerciseConfiguration, plugin.ExerciseParams) + " "
                    + (plugin.ExerciseConfiguration.ExerciseTemplate == Station.Resolve<IConfiguration>().ExerciseTemplatesDB[plugin.ExerciseConfiguration.ExerciseTemplate.Id])
                    + " " + (plugin.ExerciseParams == Station.Resolve<IContextService>().CurrentExerciseParameteres);
                plugin.Initialize(null);
            }

            public static string Describe(IExerciseConfiguration exercise, Dictionary<string, string> parameters)
            {
                return exercise.Id + "|" + exercise.Title + "|" + exercise.ExerciseTemplate.Id + "|" + string.Join(",", parameters.OrderBy(p => p.Key));
            }

            /// <summary>
            /// Instructor side: the load panel's 75 % button (its descriptor and handler, as the PI
            /// screen gives them) clicked.
            /// </summary>
            public static void ClickLoad75()
            {
                var button = new GameObject("Charge75", typeof(RectTransform));
                var descriptor = button.AddComponent<TellaDor.HUD.HDES_PI_Value>();
                descriptor.actionId = RewiredActions.Cargo_Weight75;
                var handler = button.AddComponent<TellaDor.HUD.HCOM_PI_Value>();
                Station.InjectGameObject(button);
                handler.InitializeComponent(null, descriptor);
                handler.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
            }

            /// <summary>
            /// The simulation scene of the instructor's last load.
            /// </summary>
            public static DiContainer Scene;

            /// <summary>
            /// Exceptions the station logged since it was booted behind the checks.
            /// </summary>
            public static List<string> Exceptions = new List<string>();

            /// <summary>
            /// The instructor station behind the checks, booted by its product on free ports (its
            /// scenery, 300 in radius, and simulation scene registered as their scene files hold
            /// them); the main menu's Login button logs it in and its login FSM shows the sessions screen.
            /// </summary>
            public static void BootInstructorBehindTheChecks()
            {
                Station = BootedSimulation.Boot("STPI", udpPort: TestPorts.OtherUdp);
                BootedSimulation.BehindTheLicence(Station);
                BootedSimulation.RegisterScenes(Station, scenery =>
                {
                    BootedSimulation.Objects(scenery);
                    scenery.SceneryRadius = 300f;
                });
                Exceptions.Clear();
                Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) Exceptions.Add(message); };
                LogIn();
            }

            /// <summary>
            /// The main menu's Login button, clicked by the mouse.
            /// </summary>
            public static void LogIn()
            {
                ClickAt(OnScreen<TellaDor.HUD.HDES_MainMenu>().loginButton.transform);
                UnityPlayer.Run(3);
            }

            /// <summary>
            /// A click on the button (its pointer click handlers, as the event system calls them).
            /// </summary>
            private static void Click(GameObject button)
            {
                UnityEngine.EventSystems.ExecuteEvents.Execute(button, new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current),
                    UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
            }

            private static T OnScreen<T>() where T : Component
            {
                return ((Component)Station.Resolve<IGUIService>().CurrentScreen).GetComponentInChildren<T>();
            }

            public static bool IsInstructorMode()
            {
                return Station.Resolve<ISimulatorModes>().IsInstructorMode();
            }

            public static int SessionRows()
            {
                return OnScreen<TellaDor.HUD.HDES_SimulatorSessions>().Grid.transform.childCount;
            }

            /// <summary>
            /// A left click of the mouse on the middle of the target, on the display of its canvas.
            /// </summary>
            private static void ClickAt(Transform target)
            {
                Input.SetMousePosition(target.position, target.GetComponentsInParent<Canvas>().Last().targetDisplay);
                UnityPlayer.Frame();
                Input.SetMouseButton(0, true);
                UnityPlayer.Frame();
                Input.SetMouseButton(0, false);
                UnityPlayer.Frame();
            }

            /// <summary>
            /// Clicks the first session's row; returns the remote simulator the context then names.
            /// </summary>
            public static string ChooseFirstSession()
            {
                ClickAt(OnScreen<TellaDor.HUD.HDES_SimulatorSessions>().Grid.transform.GetChild(0));
                var context = Station.Resolve<IContextService>();
                return context.GetVariableValue<string>(ContextParamKeys.PARAM_REMOTE_IP) + " " + context.GetVariableValue<string>(ContextParamKeys.PARAM_REMOTE_SERIAL_NUMBER);
            }

            /// <summary>
            /// The load the login FSM began (the trainee's frames running beside it); true once the
            /// simulation is loaded and the PI screen shows.
            /// </summary>
            public static bool LoadInstructor(Action traineeFrame)
            {
                Scene = BootedSimulation.AwaitLoad(traineeFrame);
                UnityPlayer.Run(2);
                return BootedSimulation.Loaded && Station.Resolve<IGUIService>().CurrentScreen is TellaDor.HUD.HSCR_InGamePIScreen;
            }

            /// <summary>
            /// True while the main menu shows and the start scene alone is loaded.
            /// </summary>
            public static bool ShowsMainMenu()
            {
                return Station.Resolve<IGUIService>().CurrentScreen is TellaDor.HUD.HSCR_ChooseLoginOrDemo && SceneManager.sceneCount == 1
                    && SceneManager.GetSceneAt(0).name == BootScene.Name;
            }

            /// <summary>
            /// Login, then the sessions screen's local replay button (by the mouse): the replay list shows.
            /// </summary>
            public static void OpenLocalReplays()
            {
                LogIn();
                ShowLocalReplays();
            }

            public static void ShowLocalReplays()
            {
                ClickAt(OnScreen<TellaDor.HUD.HDES_SimulatorSessions>().LocalReplayButton.transform);
                UnityPlayer.Run(3);
            }

            /// <summary>
            /// The replay list's Back, by the mouse; true once the main menu shows again.
            /// </summary>
            public static bool LeaveReplays()
            {
                ClickAt(OnScreen<TellaDor.HUD.HDES_SimulatorReplays>().BackButton.transform);
                UnityPlayer.Run(3);
                return ShowsMainMenu();
            }

            public static int ReplayRows()
            {
                return OnScreen<TellaDor.HUD.HDES_SimulatorReplays>().Grid.transform.childCount;
            }

            /// <summary>
            /// The replay list's Update, by the mouse.
            /// </summary>
            public static void UpdateReplays()
            {
                ClickAt(OnScreen<TellaDor.HUD.HDES_SimulatorReplays>().UpdateButton.transform);
            }

            /// <summary>
            /// Clicks the middle of the replay list's row at the index; returns the row's session and
            /// the replay file the context then names (the download).
            /// </summary>
            public static string ChooseReplayRow(int index)
            {
                Transform row = OnScreen<TellaDor.HUD.HDES_SimulatorReplays>().Grid.transform.GetChild(index);
                ClickAt(row);
                return row.GetComponent<TellaDor.HUD.HFsmPIReplays>()._SessionInfo.SessionId + " "
                    + Path.GetFileName(Station.Resolve<IContextService>().GetVariableValue<string>(ContextParamKeys.PARAM_REPLAY_FILE));
            }

            /// <summary>
            /// The graphics drawn (screens, popups) that do not lie wholly on their display, by name.
            /// </summary>
            public static string OffTheirDisplays()
            {
                var corners = new Vector3[4];
                return string.Join(" ", UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Graphic>().Where(graphic =>
                {
                    graphic.rectTransform.GetWorldCorners(corners);
                    return graphic.isActiveAndEnabled && corners.Any(c => c.x < 0f || c.y < 0f || c.x > Screen.width || c.y > Screen.height);
                }).Select(graphic => graphic.name));
            }

            /// <summary>
            /// The weather and daytime buttons of the PI's environment panel that are on.
            /// </summary>
            public static string ShownEnvironment()
            {
                var panel = UnityEngine.Object.FindObjectOfType<TellaDor.HUD.HDES_PI_Environment>();
                return string.Join(" ", new[] { panel.SunnyButton, panel.RainyButton, panel.CloudyButton, panel.FrozenButton, panel.HailButton,
                    panel.SnowButton, panel.DayButton, panel.SunsetButton, panel.NightButton, panel.DawnButton }
                    .Where(button => ((UnityEngine.UI.Toggle)button).isOn).Select(button => button.name));
            }

            /// <summary>
            /// The names of the PI panel's toggles that are on.
            /// </summary>
            public static string ShownOn(string panel)
            {
                return string.Join(" ", UnityEngine.Object.FindObjectOfType<TellaDor.HUD.HSCR_InGamePIScreen>().transform.Find(panel)
                    .GetComponentsInChildren<UnityEngine.UI.Toggle>().Where(toggle => toggle.isOn).Select(toggle => toggle.name));
            }

            /// <summary>
            /// The cameras panel's minimap button shows the map; the mouse pressed inside its lower left
            /// corner, away from the icons, moves 200 pixels left and lets go. Returns how far the map's view, settled before and after,
            /// moved along x.
            /// </summary>
            public static float DragMap()
            {
                ClickOnPIScreen("Cameras/Minimap");
                Transform map = UnityEngine.Object.FindObjectOfType<TellaDor.HUD.HSCR_InGamePIScreen>().transform.Find("Minimap/Map");
                Transform view = Scene.Resolve<IMiniMapService>().MiniMap.transform;
                UnityPlayer.Run(300);
                float start = view.position.x;
                int display = map.GetComponentsInParent<Canvas>().Last().targetDisplay;
                var corners = new Vector3[4];
                ((RectTransform)map).GetWorldCorners(corners);
                Vector3 press = corners[0] + new Vector3(2f, 2f, 0f);
                Input.SetMousePosition(press, display);
                UnityPlayer.Frame();
                Input.SetMouseButton(0, true);
                UnityPlayer.Frame();
                Input.SetMousePosition(press + new Vector3(-200f, 0f, 0f), display);
                UnityPlayer.Run(2);
                Input.SetMouseButton(0, false);
                UnityPlayer.Run(300);
                return view.position.x - start;
            }

            private static TellaDor.HUD.HFsmPIReplays ReplayRow(string session)
            {
                return UnityEngine.Object.FindObjectsOfType<TellaDor.HUD.HFsmPIReplays>().FirstOrDefault(row => row._SessionInfo.SessionId == session);
            }

            /// <summary>
            /// The session's row in the replay list (its scenery and vehicle), null while none.
            /// </summary>
            public static string DescribeReplayRow(string session)
            {
                TellaDor.HUD.HFsmPIReplays row = ReplayRow(session);
                return row == null ? null : row.sceneText.text + " " + row.vehicleText.text;
            }

            /// <summary>
            /// Clicks the session's row's load; true once the replay scene loaded and the replay
            /// screen shows.
            /// </summary>
            public static bool LoadReplay(string session)
            {
                Click(ReplayRow(session).loadReplayButton.gameObject);
                return AwaitReplay();
            }

            /// <summary>
            /// True once the replay scene a row's load began is loaded and the replay screen shows.
            /// </summary>
            public static bool AwaitReplay()
            {
                Scene = BootedSimulation.AwaitLoad();
                UnityPlayer.Run(2);
                return BootedSimulation.Loaded && Scene.Resolve<ISceneReplayService>().IsServiceReady
                    && OnScreen<TellaDor.HUD.HDES_Replay>() != null;
            }

            /// <summary>
            /// The replay panel's play button (once, by the mouse), then up to the frames given while the replay
            /// plays; returns where the replayed truck is.
            /// </summary>
            public static float[] PlayReplay(int frames)
            {
                var replay = Scene.Resolve<ISceneReplayService>();
                if (!replay.IsPlaying)
                    ClickAt(OnScreen<TellaDor.HUD.HDES_Replay>().playButton.transform);
                for (int frame = 0; frame < frames && replay.IsPlaying; frame++)
                    UnityPlayer.Frame();
                return ReplayedTruck();
            }

            private static float[] ReplayedTruck()
            {
                Vector3 truck = UnityEngine.Object.FindObjectsOfType<TellaDor.Services.Replay.ReplayIdentity>().Single(identity => identity.ReplayId == "truck").transform.position;
                return new[] { truck.x, truck.y, truck.z };
            }

            /// <summary>
            /// The replay panel's pause, then a click on its slider at the place given (0 its left
            /// end, 1 a pixel inside its right one), by the mouse; returns where the replayed truck
            /// then is, null while the replay plays.
            /// </summary>
            public static float[] PauseAndSeekReplay(float place)
            {
                TellaDor.HUD.HDES_Replay panel = OnScreen<TellaDor.HUD.HDES_Replay>();
                ClickAt(panel.pauseButton.transform);
                var corners = new Vector3[4];
                ((RectTransform)panel.slider.transform).GetWorldCorners(corners);
                Input.SetMousePosition(new Vector3(Mathf.Lerp(corners[0].x, corners[2].x - 1f, place), panel.slider.transform.position.y, 0f),
                    panel.GetComponentsInParent<Canvas>().Last().targetDisplay);
                UnityPlayer.Frame();
                Input.SetMouseButton(0, true);
                UnityPlayer.Frame();
                Input.SetMouseButton(0, false);
                UnityPlayer.Run(3);
                return Scene.Resolve<ISceneReplayService>().IsPlaying ? null : ReplayedTruck();
            }

            /// <summary>
            /// The replay panel's exit, by the mouse; true once the main menu shows again.
            /// </summary>
            public static bool ExitReplay()
            {
                ClickAt(OnScreen<TellaDor.HUD.HDES_Replay_GeneralPanel>().ExitSession.transform);
                UnityPlayer.Run(3);
                return ShowsMainMenu();
            }

            /// <summary>
            /// Clicks the load of the session's row, whose replay is gone; returns the popup shown
            /// once the load stops.
            /// </summary>
            public static string LoadGoneReplay(string session)
            {
                Click(ReplayRow(session).loadReplayButton.gameObject);
                BootedSimulation.AwaitLoad();
                UnityPlayer.Run(2);
                return UnityEngine.Object.FindObjectsOfType<TellaDor.HUD.PopupPanel>().First(popup => popup.gameObject.activeInHierarchy).message.text;
            }

            /// <summary>
            /// Accepts the popup shown by a click on its accept; true once the replay list shows again and the start scene
            /// alone is loaded.
            /// </summary>
            public static bool AcceptPopupShowsReplays()
            {
                ClickAt(UnityEngine.Object.FindObjectsOfType<TellaDor.HUD.PopupPanel>().First(popup => popup.gameObject.activeInHierarchy).buttons[0].transform);
                UnityPlayer.Run(3);
                return OnScreen<TellaDor.HUD.HDES_SimulatorReplays>() != null && SceneManager.sceneCount == 1
                    && SceneManager.GetSceneAt(0).name == BootScene.Name;
            }

            /// <summary>
            /// Clicks the PI screen's control at the path given.
            /// </summary>
            public static void ClickOnPIScreen(string path)
            {
                ClickAt(UnityEngine.Object.FindObjectOfType<TellaDor.HUD.HSCR_InGamePIScreen>().transform.Find(path));
            }

            /// <summary>
            /// The trainee's vehicle as the instructor's scene knows it (its menu key and the
            /// position of its copy), null while unknown.
            /// </summary>
            public static string DescribeRemoteVehicle()
            {
                var vehicles = Scene.Resolve<VehicleDynamics.IVehicleService>();
                return vehicles.RemoteMotorVehicle == null ? null : vehicles.RemoteStaticInfo.MenuKey + " " + vehicles.RemoteMotorVehicle.Position;
            }

            public static string PIPanelTitle()
            {
                return UnityEngine.Object.FindObjectOfType<TellaDor.HUD.HDES_PI_GeneralPanel>().Title.text;
            }

            public static string StreamUrl()
            {
                return UnityEngine.Object.FindObjectOfType<TellaDor.HUD.PlayVLC>().Url;
            }

            /// <summary>
            /// How many of the trainee's vehicle syncs the instructor's vehicle service holds (-1
            /// while it has no list).
            /// </summary>
            public static int RemoteSyncs()
            {
                var syncs = (List<TransformSync>)typeof(VehicleDynamics.VehicleService).GetField("remoteTransformSyncs", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(Scene.Resolve<VehicleDynamics.IVehicleService>());
                return syncs == null ? -1 : syncs.Count;
            }

            /// <summary>
            /// Where the network's dust cloud stands here, and whether it hangs from a vehicle's model.
            /// </summary>
            public static string DescribeDustCloud()
            {
                DustCloud cloud = UnityEngine.Object.FindObjectOfType<DustCloud>();
                return cloud == null ? null : cloud.transform.position.ToString("F1") + " " + (cloud.transform.parent != null && cloud.transform.parent.GetComponent<VehicleMeshDescriptor>() != null);
            }

            /// <summary>
            /// The network's copies here of the trucks' and trailers' models (where they stand, how many
            /// renderers they draw) and lights (where they stand, which lamps are lit).
            /// </summary>
            public static string DescribeTrucks()
            {
                return string.Join(" ", UnityEngine.Object.FindObjectsOfType<NetworkIdentity>()
                    .Where(identity => !identity.netId.IsEmpty() && (identity.name.StartsWith("Truck") || identity.name.StartsWith("CargoTrailer")))
                    .Where(identity => identity.GetComponent<VehicleMeshDescriptor>() != null || identity.GetComponent<VehicleLightsDescriptor>() != null)
                    .Select(identity => identity.transform.position.ToString("F1") + " " + (identity.GetComponent<VehicleMeshDescriptor>() != null
                        ? identity.GetComponentsInChildren<Renderer>().Length + " renderers"
                        : string.Join(",", identity.GetComponentsInChildren<Light>().Where(lamp => lamp.enabled).Select(lamp => lamp.name)) + " lit"))
                    .OrderBy(piece => piece));
            }

            /// <summary>How broken and how muddy the glass of the network's truck models here is.</summary>
            public static string TruckGlass()
            {
                return string.Join(" ", UnityEngine.Object.FindObjectsOfType<VehicleMeshDescriptor>()
                    .Where(model => model.name.StartsWith("Truck") && !model.GetComponent<NetworkIdentity>().netId.IsEmpty())
                    .Select(model => TellaDor.Vehicles.WindshieldManager.GetGlassMaterial(model.mainSkinnedMesh))
                    .Select(glass => glass.GetFloat(GlassHelper.BROKEN_GLASS_SHADER_PROPERTY) + "/" + glass.GetFloat(GlassHelper.MUD_GLASS_SHADER_PROPERTY)));
            }

            /// <summary>
            /// The moving parts of the spawned machine models this station shows (the trainee's own
            /// at the trainee, their copies at the instructor): the rotations of their axes, the
            /// rotations and places of their cylinders' parts, the speeds of their tracks'
            /// animations and the point of their sand's.
            /// </summary>
            public static string DescribeSpawnedMachines()
            {
                return string.Join(" ", UnityEngine.Object.FindObjectsOfType<MachineryDescriptor>()
                    .Where(machine => !machine.GetComponent<NetworkIdentity>().netId.IsEmpty())
                    .SelectMany(machine => machine.GetType().GetFields().Where(field => field.FieldType == typeof(Transform))
                        .Select(field => field.Name + ((Transform)field.GetValue(machine)).localRotation)
                        .Concat(machine.GetType().GetFields().Where(field => field.FieldType == typeof(MachineryDescriptor.Cylinder))
                            .Select(field => (MachineryDescriptor.Cylinder)field.GetValue(machine))
                            .SelectMany(cylinder => new[] { cylinder.axis, cylinder.piston, cylinder.link })
                            .Select(part => part.name + part.localRotation + part.localPosition))
                        .Concat(machine.GetComponentsInChildren<Animator>().Select(animator => animator.name
                            + (animator.name == "Sand" ? animator.GetCurrentAnimatorStateInfo(0).normalizedTime : animator.speed)))));
            }

            /// <summary>
            /// The PI's minimap, shown by its toggle's click, 200 x 200 with a square view.
            /// </summary>
            public static void ShowMinimap()
            {
                ClickOnPIScreen("Cameras/Minimap");
                minimap.LogicMinimap map = Scene.Resolve<IMiniMapService>().MiniMap;
                map.MinimapCamera.aspect = 1f;
                map.MMUIRoot.sizeDelta = new Vector2(200, 200);
            }

            /// <summary>
            /// True while the icon of the copy of the trainee's vehicle (the copy's own minimap
            /// item) stands on the minimap where its camera, looking down, sees the copy, and the
            /// instructor's own vehicles have no icon.
            /// </summary>
            public static bool MinimapShowsTheTraineesVehicle()
            {
                minimap.LogicMinimap map = Scene.Resolve<IMiniMapService>().MiniMap;
                Vector3 centre = map.MinimapCamera.transform.position;
                var vehicles = Scene.Resolve<VehicleDynamics.IVehicleService>();
                Transform copy = vehicles.RemoteMotorVehicle.Transform;
                Vector2 seen = new Vector2(copy.position.x - centre.x, copy.position.z - centre.z) * (100f / map.MinimapCamera.orthographicSize);
                FieldInfo graphic = typeof(minimap.MinimapItem).GetField("Graphic", BindingFlags.NonPublic | BindingFlags.Instance);
                var icon = (Component)graphic.GetValue(copy.GetComponent<minimap.MinimapItem>());
                return icon != null && icon.transform.parent == map.MMUIRoot && Vector2.Distance(((RectTransform)icon.transform).anchoredPosition, seen) < 0.01f
                    && vehicles.SelectMany(vehicle => ((Component)vehicle).GetComponentsInChildren<minimap.MinimapItem>()).All(item => graphic.GetValue(item) == null);
            }

            /// <summary>
            /// The PI vehicle panel's gear and speed.
            /// </summary>
            public static string VehicleTelemetry()
            {
                var panel = UnityEngine.Object.FindObjectOfType<TellaDor.HUD.HDES_PI_VehicleTelemetry>();
                return panel.GearText.text + " " + panel.TruckPanel.BasicSliders.SpeedValueText.text;
            }

            /// <summary>
            /// The PI camera's position, or the PO camera's.
            /// </summary>
            public static float[] CameraPosition(bool po)
            {
                var cameras = Scene.Resolve<IAWSPIPOCameraService>();
                Vector3 position = (po ? cameras.POCamera : cameras.MainCamera).position;
                return new[] { position.x, position.y, position.z };
            }

            /// <summary>
            /// Presses the camera button of the action (its driving or external view) and tells
            /// whether the PI camera's pivot is then one of this station's own truck's.
            /// </summary>
            public static bool ViewsItsOwnTruck(int action)
            {
                OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(action), true);
                UnityPlayer.Run(2);
                var truck = (TellaDor.Vehicles.BaseUserVehicle)Scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle;
                return Scene.Resolve<IAWSPIPOCameraService>().CurrentPivot.transform.IsChildOf(truck.Model3D.transform);
            }

            /// <summary>
            /// The message of the popup shown, null while none.
            /// </summary>
            public static string Popup()
            {
                var popup = UnityEngine.Object.FindObjectsOfType<TellaDor.HUD.PopupPanel>().FirstOrDefault(p => p.gameObject.activeInHierarchy);
                return popup == null ? null : popup.message.text;
            }

            public static void SendEnvironmentError()
            {
                Station.Resolve<INetworkMessageService>().ClientSendErrorMessage(NetError.ENVIRONMENT);
            }

            public static bool IsConnected()
            {
                return Station.Resolve<INetworkService>().IsConnected();
            }

            /// <summary>
            /// Host side: the server handler of the spawn position message writes down its fields.
            /// </summary>
            public static void ListenForSpawnPositions()
            {
                Station.Resolve<INetworkMessageService>().RegisterServerMessageHandler(NetMessageType.PI_SPAWNRESPONSE, msg =>
                {
                    var message = msg.ReadMessage<PISpawnPositionNetMessage>();
                    Received = Describe(message.position, message.rotation);
                });
            }

            public static string Describe(Vector3 p, Quaternion r)
            {
                return string.Join(" ", new[] { p.x, p.y, p.z, r.x, r.y, r.z, r.w }.Select(f => f.ToString("R")));
            }
        }

        /// <summary>
        /// The other machine: this class in the other load context, its static methods run there.
        /// </summary>
        internal sealed class OtherMachine : AssemblyLoadContext
        {
            private static OtherMachine instance;
            private readonly Type station;

            private OtherMachine()
            {
                Assembly tests = LoadFromAssemblyPath(typeof(NetworkSyncTests).Assembly.Location);
                station = tests.GetType(typeof(NetStation).FullName);
            }

            /// <summary>
            /// The other machine; this one stops what it ran, so no station of an earlier test (a
            /// booted trainee hosts) holds the port that the other machine's host takes.
            /// </summary>
            public static OtherMachine Get()
            {
                UnityPlayer.Reset();
                return instance ?? (instance = new OtherMachine());
            }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                bool ours = name.Name == "Stubs" || name.Name == "Simulator" || name.Name == "Runner";
                return ours ? LoadFromAssemblyPath(path) : null;
            }

            public object Run(string method)
            {
                return station.GetMethod(method).Invoke(null, null);
            }

            public object Run(string method, object argument)
            {
                return station.GetMethod(method).Invoke(null, new[] { argument });
            }

            /// <summary>
            /// Runs a static method of another station class of this assembly there.
            /// </summary>
            public object Run(Type type, string method, params object[] arguments)
            {
                return station.Assembly.GetType(type.FullName).GetMethod(method).Invoke(null, arguments.Length == 0 ? null : arguments);
            }

            public object Field(string name)
            {
                return station.GetField(name).GetValue(null);
            }
        }

        /// <summary>
        /// Runs frames on both machines until the condition holds (bounded: about ten seconds).
        /// </summary>
        internal static void RunUntil(OtherMachine other, Func<bool> condition)
        {
            for (int i = 0; i < 2000 && !condition(); i++)
            {
                other.Run(nameof(NetStation.Frame));
                UnityPlayer.Frame();
                Thread.Sleep(5);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// The host of the other machine and a client on this one, connected.
        /// </summary>
        internal static OtherMachine HostAndClient()
        {
            OtherMachine host = OtherMachine.Get();
            host.Run(nameof(NetStation.StartHost));
            NetStation.StartStation("CLIENT", TestPorts.Udp, new Dictionary<string, string>());
            RunUntil(host, () => NetStation.IsConnected());
            return host;
        }

        #endregion

        #region Message service

        [Fact]
        public void AMessageSentByAClientReachesTheServersHandlerWithItsFieldsIntact()
        {
            OtherMachine host = HostAndClient();
            host.Run(nameof(NetStation.ListenForSpawnPositions));
            var position = new Vector3(1.5f, -2f, 300.25f);
            Quaternion rotation = Quaternion.Euler(0, 90, 0);

            NetStation.Station.Resolve<INetworkMessageService>().ClientSendMessageToServer(NetMessageType.PI_SPAWNRESPONSE,
                new PISpawnPositionNetMessage(position, rotation));

            RunUntil(host, () => host.Field(nameof(NetStation.Received)) != null);
            Assert.Equal(NetStation.Describe(position, rotation), host.Field(nameof(NetStation.Received)));
        }

        [Fact]
        public void AClientsErrorReachesTheHostOnce()
        {
            OtherMachine host = HostAndClient();
            host.Run(nameof(NetStation.ListenForErrors));
            NetStation.ListenForErrors();

            NetStation.Station.Resolve<INetworkMessageService>().ClientSendErrorMessage(NetError.TRAFFIC);

            RunUntil(host, () => (string)host.Field(nameof(NetStation.Received)) != "");
            for (int i = 0; i < 20; i++)
            {
                host.Run(nameof(NetStation.Frame));
                UnityPlayer.Frame();
            }
            Assert.Equal("TRAFFIC;", host.Field(nameof(NetStation.Received)));
            Assert.Equal("", NetStation.Received);
        }

        #endregion

        #region Discovery

        [Fact]
        public void AnAnnouncedSessionIsDiscoveredWithItsFieldsAndDroppedWhenNoLongerAnnounced()
        {
            OtherMachine host = HostAndClient();
            INetworkService netService = NetStation.Station.Resolve<INetworkService>();
            var deleted = new List<string>();
            netService.OnSimulationSessionDeleted += deleted.Add;

            host.Run(nameof(NetStation.AnnounceSession));
            netService.StartDiscovery(null, null, null);
            RunUntil(host, () => netService.Sessions.Count == 1);

            SimulatorNetSession session = netService.Sessions["127.0.0.1"];
            Assert.Equal(TestPorts.Network.ToString(), session.Port);
            Assert.Equal("AnnLee", session.Student.Name);
            Assert.Equal("FREE", session.Status);
            Assert.Equal("SN-1", session.SerialNumber);

            host.Run(nameof(NetStation.StopAnnouncing));
            RunUntil(host, () => deleted.Count == 1);
            Assert.Equal("127.0.0.1", deleted[0]);
            Assert.Empty(netService.Sessions);
        }

        [Fact]
        public void ASessionFromAnAddressOutOfTheWhiteListIsNotShown()
        {
            OtherMachine host = OtherMachine.Get();
            host.Run(nameof(NetStation.StartHost));
            NetStation.StartStation("CLIENT", TestPorts.Udp, new Dictionary<string, string>(), new[] { "127.0.0.2" });
            INetworkService netService = NetStation.Station.Resolve<INetworkService>();
            host.Run(nameof(NetStation.AnnounceSession));
            netService.StartDiscovery(null, null, null);

            for (int i = 0; i < 200; i++)
            {
                host.Run(nameof(NetStation.Frame));
                UnityPlayer.Frame();
            }

            Assert.Empty(netService.Sessions);
        }

        #endregion

        #region UDP scenario query

        [Fact]
        public void AStationAskedForItsScenarioByUdpAnswersWithTheExercisesScenario()
        {
            OtherMachine.Get().Run(nameof(NetStation.Shutdown));
            NetStation.StartStation("HOST", TestPorts.Udp, new Dictionary<string, string> { { "SCENARIO", "Port_Night" } });
            NetStation.LoadScene(o => new MonoInstaller[] { o.AddComponent<OrchestratorInstaller>() }).Resolve<UDPListener>().InitializeInScene();
            INetworkService netService = NetStation.Station.Resolve<INetworkService>();
            var answers = new List<string>();
            netService.OnUdpMessageReceived += (message, ip) => answers.Add(message + "@" + ip);

            netService.SendUdpMessage("SCENARIO", "127.0.0.1");

            for (int i = 0; i < 400 && answers.Count < 2; i++)
            {
                UnityPlayer.Frame();
                Thread.Sleep(5);
            }
            Assert.Equal(new[] { "SCENARIO@127.0.0.1", "Port_Night@127.0.0.1" }, answers);
        }

        #endregion

        #region Client start steps

        private static void Run(OtherMachine host, IOrchestratorPlugin plugin)
        {
            NetStation.Station.Inject(plugin);
            bool done = false;
            plugin.OnPluginInitialized += p => done = true;
            plugin.Initialize(null);
            RunUntil(host, () => done);
        }

        [Fact]
        public void AClientGetsTheObjectsTheHostSpawnsOnlyOnceItsStartStepsMarkItReady()
        {
            OtherMachine host = HostAndClient();
            host.Run(nameof(NetStation.RegisterCrate));
            NetStation.RegisterCrate();

            Run(host, new NetInitializeFirstStepPlugin());
            host.Run(nameof(NetStation.SpawnCrate));
            for (int i = 0; i < 30; i++)
            {
                host.Run(nameof(NetStation.Frame));
                UnityPlayer.Frame();
                Thread.Sleep(5);
            }
            Assert.Null(NetStation.DescribeCrate());

            Run(host, new NetInitializeSecondStepPlugin());
            RunUntil(host, () => NetStation.DescribeCrate() != null);
            Assert.True(NetStation.Station.Resolve<INetworkService>().IsClientReady);
        }

        #endregion

        #region Session close notices

        [Fact]
        public void TheInstructorsSceneEndingReachesTheSimulatorAsThePIClosedSignal()
        {
            OtherMachine host = HostAndClient();
            host.Run(nameof(NetStation.StartSimulationSessionManager));
            NetworkSessionManager instructor = NetStation.StartSessionManager(true);

            instructor.FinalizeInScene();

            RunUntil(host, () => (string)host.Field(nameof(NetStation.Received)) == "PI closed");
            Assert.Null(NetStation.Received);
        }

        #endregion

        #region Stations booted by their products

        /// <summary>
        /// The trainee (ST, the network host) on this machine and the instructor station (STPI,
        /// its client) on the other, each started by its product's boot, connected; the trainee
        /// logged in through its boot's login FSM (its exercise put into the context).
        /// </summary>
        private static OtherMachine BootTraineeAndInstructor(out DiContainer trainee)
        {
            OtherMachine instructor = OtherMachine.Get();
            instructor.Run(nameof(NetStation.Shutdown));
            trainee = BootedSimulation.Boot(sharedPort: true);
            BootedSimulation.Login(trainee);
            NetStation.Station = trainee;

            instructor.Run(nameof(NetStation.BootInstructor));
            RunUntil(instructor, () => (bool)instructor.Run(nameof(NetStation.IsConnected)));
            return instructor;
        }

        /// <summary>
        /// The instructor gets the exercise the trainee logged in with (through the net exercise
        /// configuration plugin: with the instructor's own template, its parameters becoming the
        /// instructor's context's), and an error it sends is relayed by the host to the trainee's own client.
        /// </summary>
        [Fact]
        public void TheInstructorStationGetsTheTraineesExerciseAndItsErrorIsRelayedToTheTrainee()
        {
            OtherMachine instructor = BootTraineeAndInstructor(out DiContainer trainee);
            NetStation.ListenForErrors();

            instructor.Run(nameof(NetStation.RequestExercise));
            RunUntil(instructor, () => instructor.Field(nameof(NetStation.Received)) != null);
            var context = trainee.Resolve<IContextService>();
            Assert.Equal("FREE_TRUCK", context.CurrentExerciseConfiguration.ExerciseTemplate.Id);
            Assert.Equal(NetStation.Describe(context.CurrentExerciseConfiguration, context.CurrentExerciseParameteres) + " True True",
                instructor.Field(nameof(NetStation.Received)));

            instructor.Run(nameof(NetStation.SendEnvironmentError));
            RunUntil(instructor, () => NetStation.Received != "");
            Assert.Equal("ENVIRONMENT;", NetStation.Received);
        }

        /// <summary>
        /// A click on the instructor's 75 % load button crosses the network as PI_EVENT and the
        /// trainee's relayed source presses that action on its input service for one update.
        /// </summary>
        [Fact]
        public void AnInstructorsPanelClickPressesItsActionOnTheTraineeForOneUpdate()
        {
            OtherMachine instructor = BootTraineeAndInstructor(out DiContainer trainee);
            var input = trainee.Resolve<IInputService>();
            int presses = 0;
            input.SubscribeButtonPressed(e => presses++, RewiredActions.Cargo_Weight75);

            instructor.Run(nameof(NetStation.ClickLoad75));
            RunUntil(instructor, () => presses > 0);
            Assert.True(input.GetButtonDown(RewiredActions.Cargo_Weight75));

            UnityPlayer.Frame();
            Assert.False(input.GetButton(RewiredActions.Cargo_Weight75));
            Assert.Equal(1, presses);
        }

        /// <summary>
        /// Another simulator on the network announcing its session (address, port, student, status,
        /// serial number) to the station's discovery, as that simulator's network service does.
        /// </summary>
        private static void Announce(string session)
        {
            var listener = UnityEngine.Object.FindObjectOfType<TellaDor.Services.SimNetworkDiscovery.SimNetworkDiscovery>();
            var discovery = new GameObject("OtherSimulator").AddComponent<NetworkDiscovery>();
            discovery.broadcastPort = listener.broadcastPort;
            discovery.broadcastKey = listener.broadcastKey;
            discovery.broadcastVersion = listener.broadcastVersion;
            discovery.broadcastSubVersion = listener.broadcastSubVersion;
            discovery.broadcastData = session;
            discovery.Initialize();
            discovery.StartAsServer();
        }

        /// <summary>
        /// The instructor station (STPI) booted by its product behind the checks, its four monitors
        /// each on a display of its own; two simulators announce their sessions, the second a
        /// guest's. By the mouse where the screens draw them: the main menu's Login shows the
        /// sessions screen, a row a session, 40 high; its local replay button the replay list (this
        /// station's replays), whose Update lists a replay added since and whose Back leads to the
        /// main menu; there again, the middle of its second row plays that row's replay, whose exit
        /// leads to the main menu; Login again and the middle of the first session's row chooses
        /// that simulator. All these screens draw lies on their displays.
        /// </summary>
        [Fact]
        public void TheInstructorsMenusAreReachedByTheMouseWhereTheyAreDrawnOnTheirDisplays()
        {
            OtherMachine other = OtherMachine.Get();
            other.Run(nameof(NetStation.Shutdown));
            NetStation.BootInstructorBehindTheChecks();
            var monitors = NetStation.Station.Resolve<IGUIService>().GetMonitors;
            Assert.Equal(new[] { 0, 1, 2, 3 }, monitors.Select(monitor => monitor.GetComponent<Canvas>().targetDisplay));
            Announce("127.0.0.2:7777:Ann Lee:FREE:SN-2");
            RunUntil(other, () => NetStation.SessionRows() == 1);
            Announce("127.0.0.3:7777:-:FREE:SN-3");
            RunUntil(other, () => NetStation.SessionRows() == 2);
            Assert.Equal("", NetStation.OffTheirDisplays());
            Transform grid = UnityEngine.Object.FindObjectOfType<TellaDor.HUD.HDES_SimulatorSessions>().Grid.transform;
            Assert.Equal(new[] { "AnnLee SN-2 127.0.0.2", "Invitado SN-3 127.0.0.3" },
                grid.Cast<Transform>().Select(row => row.GetComponent<UnityEngine.UI.Text>().text));
            Assert.All(grid.Cast<RectTransform>(), row => Assert.Equal(40f, row.rect.height));

            // This station's replays: one listed, a second listed by the list's Update; Back leads
            // to the main menu. Shown again, the middle of the second row downloads and plays its
            // replay, whose exit goes back to the main menu.
            WriteLocalReplay("menu1");
            NetStation.ShowLocalReplays();
            RunUntil(other, () => NetStation.ReplayRows() == 1);
            WriteLocalReplay("menu2");
            NetStation.UpdateReplays();
            RunUntil(other, () => NetStation.ReplayRows() == 2);
            Assert.Equal("", NetStation.OffTheirDisplays());
            Assert.True(NetStation.LeaveReplays());
            Assert.Equal("", NetStation.OffTheirDisplays());
            NetStation.OpenLocalReplays();
            RunUntil(other, () => NetStation.ReplayRows() == 2);
            string chosen = NetStation.ChooseReplayRow(1);
            Assert.Matches(@"^(menu\d) replay_\1\.rep$", chosen);
            Assert.True(NetStation.AwaitReplay());
            Assert.True(NetStation.ExitReplay());

            NetStation.LogIn();
            Assert.Equal("127.0.0.2 SN-2", NetStation.ChooseFirstSession());
            Assert.Empty(NetStation.Exceptions);
        }

        /// <summary>
        /// This station's own replay folder (the remote file service's local one, C:/\Telemetry)
        /// is, on the product's platform, the telemetry folder the simulation records into
        /// (C:/Telemetry); here the two paths name two folders, so the first is made a link to the
        /// second (the system's part) for the test's time. Replays of earlier runs there are
        /// removed. Returns the telemetry folder.
        /// </summary>
        private string LinkTheLocalReplaysToTheTelemetryFolder(DiContainer station)
        {
            string telemetry = Path.GetFullPath(station.Resolve<IConfiguration>().GetStrValue("Configuration_TelemetryPath"));
            Directory.CreateDirectory(telemetry);
            foreach (string replay in Directory.GetFiles(telemetry, "replay_*"))
                File.Delete(replay);
            string local = Path.GetFullPath(station.Resolve<TellaDor.Services.RemoteFile.RemoteFileManager>()
                .GetDirectoryPath(TellaDor.Services.RemoteFile.RemoteFileConstants.LOCAL_DIRECTORY));
            if (new DirectoryInfo(local).LinkTarget == null)
            {
                if (Directory.Exists(local))
                    Directory.Delete(local, true);
                Directory.CreateSymbolicLink(local, telemetry);
            }
            replayLink = local;
            return telemetry;
        }

        private string replayLink;

        private readonly List<string> localReplays = new List<string>();

        /// <summary>
        /// A replay of the session, in Cityland, in the booted station's own replay folder (gone
        /// with the test).
        /// </summary>
        private string WriteLocalReplay(string session)
        {
            string folder = NetStation.Station.Resolve<TellaDor.Services.RemoteFile.RemoteFileManager>()
                .GetDirectoryPath(TellaDor.Services.RemoteFile.RemoteFileConstants.LOCAL_DIRECTORY);
            string path = Path.Combine(Path.GetFullPath(folder), "replay_" + session + ".rep");
            var top = new TellaDor.Services.Replay.ReplayTopInformation
            {
                version = TellaDor.Services.Replay.ReplayVersion.v0,
                header = new SessionInfo("01/02/2026", "10:30", "Ana", "Cityland", "-"),
                exercise = new TellaDor.Services.Replay.ReplayExercise
                {
                    exerciseConfiguration = new ExerciseConfiguration(NetStation.Station.Resolve<IConfiguration>().ExerciseTemplatesDB["FREE_TRUCK"]) { Scenery = "Cityland" },
                    ExerciseParams = new Dictionary<string, string> { { "SCENARIO", "Cityland" } }
                }
            };
            // The recording: its step, its last index and the truck and its mirrors, with no recorder.
            var recording = new MemoryStream();
            var writer = new BinaryWriter(recording);
            writer.Write(0.02f);
            writer.Write(0);
            foreach (string piece in new[] { "truck", "truckrearviews" })
            {
                writer.Write(piece);
                writer.Write(piece.Length);
                writer.Write((short)TellaDor.Services.Replay.RecorderID.END_GAMEOBJECT);
            }
            writer.Write("@EF");
            writer.Flush();
            NetStation.Station.Resolve<TellaDor.Services.Replay.ReplayFileManager>().WriteFile(path, top, recording);
            localReplays.Add(path);
            return path;
        }

        /// <summary>
        /// The link goes with its test: a later station's boot indexes its own replay folder, not
        /// the replays that the tests' simulations leave in the telemetry folder (a frame each).
        /// </summary>
        public void Dispose()
        {
            if (replayLink != null)
                Directory.Delete(replayLink);
            localReplays.ForEach(File.Delete);
        }

        /// <summary>
        /// The trainee (ST) hosts its simulation on this machine, its practice (the truck with
        /// trailer) begun by its flow's screens, its scenery with spawn point 3 100 ahead; the
        /// instructor station (STPI) on the other, each booted by its product on free ports behind
        /// the checks. The instructor, by its screens: the main menu's Login
        /// (instructor mode), the trainee's session found and chosen by a click (which joins it),
        /// the scenery of the trainee's exercise loaded and the PI screen shown by its login FSM;
        /// then its mouse clicks on the PI screen move the trainee to spawn 3, fill its traffic,
        /// puncture a wheel, break and mud the windshield and restore it, and its panels follow the trainee's vehicle (named on the general
        /// panel, known by its info, its copy where it is, the cab stream of the chosen simulator's
        /// camera). The trainee's in-game end
        /// button ends its exercise (its replay saved) and its session closes: the instructor is back
        /// at its main menu.
        /// There it opens the replay list (Login, the sessions screen's local replay button), whose
        /// row of the session names its scenery and vehicle; the row's load plays the replay in the
        /// replay scene (the truck where it was; paused, the slider's ends show it where the trainee
        /// left it and where it was; played, where the trainee left it), and the replay panel's exit
        /// goes back to the main menu; its controls are clicked by the mouse. A row whose replay is gone shows the 43.5 popup,
        /// whose accept unloads its scenery and shows the replay list again, and nothing throws.
        /// </summary>
        [Fact]
        public void TheInstructorJoinsTheTraineesSessionDrivesItByClicksOnItsPIScreenAndReplaysIt()
        {
            OtherMachine instructor = OtherMachine.Get();
            instructor.Run(nameof(NetStation.Shutdown));
            DiContainer trainee = BootedSimulation.Boot();
            string telemetry = LinkTheLocalReplaysToTheTelemetryFolder(trainee);
            // Behind the fleet's check: the simulator's serial number, one the camera data base holds;
            // the practice as its screen shows it (Cityland), its vehicle the truck with trailer (the
            // next after the rigid truck), is accepted and the student's number typed on the ID form.
            FoscamConfigParam camera = trainee.Resolve<IConfiguration>().FoscamConfigurationDB.Parameters[0];
            BootedSimulation.BehindTheLicence(trainee, camera.key);
            var context = trainee.Resolve<IContextService>();
            BootedSimulation.RegisterScenes(trainee, s =>
            {
                BootedSimulation.Objects(s);
                VehicleTests.AddSpawnZone(3, new Vector3(0f, 0f, 100f));
            });
            DiContainer scene = BeginPractice(trainee);
            Assert.Equal("", NetStation.OffTheirDisplays());
            string session = context.GetVariableValue<string>("SessionID");
            var vehicles = scene.Resolve<VehicleDynamics.IVehicleService>();
            var truck = (TellaDor.Vehicles.BaseUserVehicle)vehicles.MainVehicle;
            Vector3 modelStart = truck.Model3D.transform.position;

            instructor.Run(nameof(NetStation.BootInstructorBehindTheChecks));
            Assert.True((bool)instructor.Run(nameof(NetStation.IsInstructorMode)));
            RunUntil(instructor, () => (int)instructor.Run(nameof(NetStation.SessionRows)) == 1);
            Assert.Equal("127.0.0.1 " + camera.key, instructor.Run(nameof(NetStation.ChooseFirstSession)));
            Action traineeFrame = () =>
            {
                UnityPlayer.Frame();
                Thread.Sleep(5);
            };
            Assert.True((bool)instructor.Run(nameof(NetStation.LoadInstructor), traineeFrame));

            var breakdowns = truck.GetComponent<VehicleDynamics.Breakdown.BaseBreakdownController>();
            float traffic = -1f;
            scene.Resolve<ITrafficService>().OnTrafficIntensityChanged += intensity => traffic = intensity;
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Spawn/Spawn3");
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "TrafficIntensity/Many");
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Failure/Puncture");
            RunUntil(instructor, () => truck.transform.position == new Vector3(0f, 0f, 100f) && traffic == 1f
                && breakdowns.GetBrokendowns().Single(b => b.Id == VehicleDynamics.Breakdown.Id.Puncture).IsBrokenDown);
            // Its glass failures break and mud the truck's windshield; its restore mends both.
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Failure/Glass");
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Failure/MudGlass");
            RunUntil(instructor, () => NetStation.TruckGlass() == "1/1");
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Failure/Restore");
            RunUntil(instructor, () => NetStation.TruckGlass() == "0/0");
            // The PI screen lies on its display; its weathers and daytimes are one choice each, and
            // its map drags under the mouse.
            Assert.Equal("", instructor.Run(nameof(NetStation.OffTheirDisplays)));
            var environment = scene.Resolve<IEnvironmentService>().EnvironmentConfig;
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Environment/Rainy");
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Environment/Snow");
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Environment/Night");
            RunUntil(instructor, () => environment.CurrentWeather == TWeather.SNOW && environment.CurrentDaytime == TDaytime.NIGHT);
            Assert.Equal("Snow Night", instructor.Run(nameof(NetStation.ShownEnvironment)));
            Assert.True((float)instructor.Run(nameof(NetStation.DragMap)) > 0f);

            RunUntil(instructor, () => instructor.Run(nameof(NetStation.DescribeRemoteVehicle)) as string == vehicles.StaticInfo.MenuKey + " " + truck.transform.position);
            Assert.Equal("CAMIÓN CON REMOLQUE - CITYLAND", instructor.Run(nameof(NetStation.PIPanelTitle)));
            Assert.Equal("rtsp://" + camera.User + ":" + camera.Password + "@" + camera.Ip + ":" + camera.Port + "/videoSub", instructor.Run(nameof(NetStation.StreamUrl)));

            // The trainee's in-game end button ends its exercise, and its scene with it.
            Vector3 modelEnd = truck.Model3D.transform.position;
            TraineeFlowTests.Click(((Component)trainee.Resolve<IGUIService>().CurrentScreen).transform.Find("EndExercise").gameObject);
            RunUntil(instructor, () => (bool)instructor.Run(nameof(NetStation.ShowsMainMenu)));

            instructor.Run(nameof(NetStation.OpenLocalReplays));
            RunUntil(instructor, () => instructor.Run(nameof(NetStation.DescribeReplayRow), session) != null);
            Assert.Equal("Cityland Camión con remolque", instructor.Run(nameof(NetStation.DescribeReplayRow), session));
            Assert.True((bool)instructor.Run(nameof(NetStation.LoadReplay), session));
            var shown = (float[])instructor.Run(nameof(NetStation.PlayReplay), 5);
            Assert.True(Vector3.Distance(modelStart, new Vector3(shown[0], shown[1], shown[2])) < 1e-3f, modelStart + " " + string.Join(" ", shown));
            shown = (float[])instructor.Run(nameof(NetStation.PauseAndSeekReplay), 1f);
            Assert.True(Vector3.Distance(modelEnd, new Vector3(shown[0], shown[1], shown[2])) < 1e-3f, modelEnd + " " + string.Join(" ", shown));
            shown = (float[])instructor.Run(nameof(NetStation.PauseAndSeekReplay), 0f);
            Assert.True(Vector3.Distance(modelStart, new Vector3(shown[0], shown[1], shown[2])) < 1e-3f, modelStart + " " + string.Join(" ", shown));
            shown = (float[])instructor.Run(nameof(NetStation.PlayReplay), 5000);
            Assert.True(Vector3.Distance(modelEnd, new Vector3(shown[0], shown[1], shown[2])) < 1e-3f, modelEnd + " " + string.Join(" ", shown));
            Assert.True((bool)instructor.Run(nameof(NetStation.ExitReplay)));

            instructor.Run(nameof(NetStation.OpenLocalReplays));
            RunUntil(instructor, () => instructor.Run(nameof(NetStation.DescribeReplayRow), session) != null);
            File.Delete(Path.Combine(telemetry, "replay_" + session + ".rep"));
            Assert.Contains("[43.5]", (string)instructor.Run(nameof(NetStation.LoadGoneReplay), session));
            Assert.Equal("", instructor.Run(nameof(NetStation.OffTheirDisplays)));
            // The list's Back, behind the popup, takes no click.
            instructor.Run(nameof(NetStation.LeaveReplays));
            Assert.True((bool)instructor.Run(nameof(NetStation.AcceptPopupShowsReplays)));
            Assert.Empty((List<string>)instructor.Field(nameof(NetStation.Exceptions)));
        }

        /// <summary>
        /// The trainee station booted behind the checks, its scenery's spawn zone 3 at the point
        /// given; the exceptions logged from then on go to the list given.
        /// </summary>
        internal static DiContainer BootTrainee(Vector3 spawn3, List<string> exceptions)
        {
            DiContainer trainee = BootedSimulation.Boot();
            BootedSimulation.BehindTheLicence(trainee);
            BootedSimulation.RegisterScenes(trainee, s =>
            {
                BootedSimulation.Objects(s);
                VehicleTests.AddSpawnZone(3, spawn3);
            });
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
            return trainee;
        }

        /// <summary>
        /// The trainee's practice (the truck with trailer, the next after the rigid truck, unless the
        /// vehicle named) begun by its flow's screens; returns its simulation scene.
        /// </summary>
        private static DiContainer BeginPractice(DiContainer trainee, string vehicle = null)
        {
            TellaDor.HUD.HDES_FreePracticeMenu practice = TraineeFlowTests.Practice(trainee.Resolve<IGUIService>());
            var vehicles = practice.GridGameObject.transform.GetChild(1).GetComponent<TellaDor.HUD.HSelectionButton>();
            do
                TraineeFlowTests.Click(vehicles.gameObject);
            while (vehicle != null && !vehicles.SelectionValueLabel.text.Contains(vehicle));
            TraineeFlowTests.Click(practice.AcceptButton.gameObject);
            TraineeFlowTests.TypeOnTheIdForm("52998224725");
            DiContainer scene = BootedSimulation.AwaitLoad();
            Assert.True(BootedSimulation.Loaded);
            return scene;
        }

        /// <summary>
        /// The instructor at its sessions screen chooses the trainee's session by a click (or two in a
        /// row, before the trainee answers) and loads its PI screen.
        /// </summary>
        internal static void JoinTheSession(OtherMachine instructor, bool twice = false)
        {
            RunUntil(instructor, () => (int)instructor.Run(nameof(NetStation.SessionRows)) == 1);
            instructor.Run(nameof(NetStation.ChooseFirstSession));
            if (twice)
            {
                instructor.Run(nameof(NetStation.ChooseFirstSession));
            }
            Action traineeFrame = () =>
            {
                UnityPlayer.Frame();
                Thread.Sleep(5);
            };
            Assert.True((bool)instructor.Run(nameof(NetStation.LoadInstructor), traineeFrame));
        }

        /// <summary>
        /// Both stations booted by their products behind the checks; the trainee's practice (the truck
        /// with trailer) joined by the instructor's clicks. The instructor gets the trainee's syncs
        /// list (its own truck, never spawned, has none to send) and shows the copies of the truck's and
        /// trailer's models and lights where the trainee has them, the dipped beam switched on in the
        /// cabin lit on both; its spawn button moves the trainee's
        /// truck 100 ahead, where its minimap shows the copy's own icon (none of its own truck), and as
        /// the physics drives the truck's body the copy and its icon follow; its traffic intensities
        /// are one choice, as are its PI and its PO cameras; its physics buttons freeze and free the
        /// trainee's vehicles, its dust cloud button lights as the trainee's cloud rises (its copy
        /// hanging from the copy of the truck's model where the trainee's cloud is) and goes dark
        /// as it settles, its vehicle panel shows the trainee's gear and speed (54 km/h) and its
        /// student camera button puts its view on the trainee's truck's pivot, its driving buttons its
        /// PI and PO views at the truck's driver's seat, while its own camera buttons keep to its own
        /// truck's pivots; its spawn points are one choice (spawn 1 after
        /// 3 is the only one on), and a spawn 7 the trainee refuses puts the panel back on 1. The
        /// trainee's session closing, its glass broken by the Glass failure, brings it back to its main menu; it joins the trainee's next
        /// session (a new connection) by a double click on its row, whose truck's glass is whole and clean at
        /// both stations until the Glass breaks it, where a refused request (an
        /// intensity step in sunny weather) shows its popup, and that session's close brings it back
        /// to its main menu again. Nothing throws at either station.
        /// </summary>
        [Fact]
        public void TheJoinedInstructorFollowsFreezesAndWatchesTheTraineesVehicleAndLeavesEachSessionAtItsClose()
        {
            OtherMachine instructor = OtherMachine.Get();
            instructor.Run(nameof(NetStation.Shutdown));
            var exceptions = new List<string>();
            DiContainer trainee = BootTrainee(new Vector3(0f, 0f, 100f), exceptions);
            DiContainer scene = BeginPractice(trainee);
            var vehicles = scene.Resolve<VehicleDynamics.IVehicleService>();
            var truck = (TellaDor.Vehicles.BaseUserVehicle)vehicles.MainVehicle;

            instructor.Run(nameof(NetStation.BootInstructorBehindTheChecks));
            JoinTheSession(instructor);
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Spawn/Spawn3");
            RunUntil(instructor, () => truck.transform.position == new Vector3(0f, 0f, 100f));

            // The syncs the trainee gathers as its vehicle is ready: its truck's and trailer's roots and models (the lights
            // hang from them later).
            RunUntil(instructor, () => (int)instructor.Run(nameof(NetStation.RemoteSyncs)) == 4);
            // The truck's and its trailer's models and lights stand at the instructor where the trainee has them, and the
            // dipped beam switched on in the cabin is lit there too.
            RunUntil(instructor, () => instructor.Run(nameof(NetStation.DescribeTrucks)) as string == NetStation.DescribeTrucks());
            Assert.Equal(2, Regex.Matches(NetStation.DescribeTrucks(), " [1-9] renderers").Count);
            BabelInput.SetButtonValue(BabelSignal.BeamLights, 1f);
            RunUntil(instructor, () => NetStation.DescribeTrucks().Contains("Beam") && instructor.Run(nameof(NetStation.DescribeTrucks)) as string == NetStation.DescribeTrucks());
            BabelInput.SetButtonValue(BabelSignal.BeamLights, 0f);
            instructor.Run(nameof(NetStation.ShowMinimap));
            RunUntil(instructor, () => (bool)instructor.Run(nameof(NetStation.MinimapShowsTheTraineesVehicle)));
            // The physics drives the trainee's truck's body 10 m and more: the copy and its icon follow.
            Rigidbody body = VehicleTests.Drive.Body(truck, 10f);
            RunUntil(instructor, () => truck.transform.position.x > 10f);
            body.velocity = Vector3.zero;
            RunUntil(instructor, () => instructor.Run(nameof(NetStation.DescribeRemoteVehicle)) as string == vehicles.StaticInfo.MenuKey + " " + truck.transform.position
                && (bool)instructor.Run(nameof(NetStation.MinimapShowsTheTraineesVehicle)));
            float traffic = -1f;
            scene.Resolve<ITrafficService>().OnTrafficIntensityChanged += intensity => traffic = intensity;
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "TrafficIntensity/Few");
            RunUntil(instructor, () => traffic > 0f);
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "TrafficIntensity/Many");
            RunUntil(instructor, () => traffic == 1f);
            Assert.Equal("Many", instructor.Run(nameof(NetStation.ShownOn), "TrafficIntensity"));

            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Collision/Disable");
            RunUntil(instructor, () => vehicles.Cast<TellaDor.Vehicles.BaseUserVehicle>().All(vehicle => !vehicle.PhysicsEnabled));
            Assert.True(truck.Physics.GetComponentsInChildren<Rigidbody>().All(body => body.isKinematic));
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Collision/Enable");
            RunUntil(instructor, () => vehicles.Cast<TellaDor.Vehicles.BaseUserVehicle>().All(vehicle => vehicle.PhysicsEnabled));
            Func<bool> dustLit = () => ((string)instructor.Run(typeof(InstructorStationTests.PIStation), nameof(InstructorStationTests.PIStation.Lit))).Split(' ').Contains("DustCloud");
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "WeatherModifiers/DustCloud");
            RunUntil(instructor, dustLit);
            // The trainee hangs its cloud on its truck; the cloud's copy hangs from the copy of the truck's model, where the trainee's is.
            Transform cloud = truck.GetComponentInChildren<DustCloud>().transform;
            RunUntil(instructor, () => instructor.Run(nameof(NetStation.DescribeDustCloud)) as string == cloud.position.ToString("F1") + " True");
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "WeatherModifiers/DustCloud");
            RunUntil(instructor, () => !dustLit());

            truck.Dynamics.VehicleBase.data.Set(VehiclePhysics.Channel.Input, 5, 3);
            truck.Dynamics.VehicleBase.speed = 15f;
            RunUntil(instructor, () => instructor.Run(nameof(NetStation.VehicleTelemetry)) as string == "3 " + string.Format("{0:0.00}", 54f));

            Func<string, bool, bool> seesFrom = (pivot, po) =>
            {
                var camera = (float[])instructor.Run(nameof(NetStation.CameraPosition), po);
                return Vector3.Distance(truck.Model3D.transform.Find(pivot).position, new Vector3(camera[0], camera[1], camera[2])) < 1e-3f;
            };
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Cameras/StudentPI");
            RunUntil(instructor, () => seesFrom("External", false));
            Assert.Equal("StudentPI StudentPO Clone Minimap", instructor.Run(nameof(NetStation.ShownOn), "Cameras"));
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Cameras/DrivingPI");
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Cameras/DrivingPO");
            RunUntil(instructor, () => seesFrom("Driving", false) && seesFrom("Driving", true));
            // Its own camera buttons keep to its own truck's pivots, pressed twice (never the trainee's copy's).
            Assert.All(new[] { RewiredActions.Camera_Driving, RewiredActions.Camera_Driving, RewiredActions.Camera_External, RewiredActions.Camera_External },
                action => Assert.True((bool)instructor.Run(nameof(NetStation.ViewsItsOwnTruck), action)));
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Spawn/Spawn1");
            RunUntil(instructor, () => truck.transform.position == Vector3.zero);
            Assert.Equal("Spawn1", instructor.Run(nameof(NetStation.ShownOn), "Spawn"));
            // The scenery has no spawn point 7: the trainee refuses it, the panel goes back to 1 and
            // the refusal's popup shows until it closes by itself.
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Spawn/Spawn7");
            Assert.Equal("Spawn7", instructor.Run(nameof(NetStation.ShownOn), "Spawn"));
            RunUntil(instructor, () => instructor.Run(nameof(NetStation.ShownOn), "Spawn") as string == "Spawn1" && instructor.Run(nameof(NetStation.Popup)) != null);
            RunUntil(instructor, () => instructor.Run(nameof(NetStation.Popup)) == null);
            // The practice ends with its glass broken.
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Failure/Glass");
            RunUntil(instructor, () => NetStation.TruckGlass() == "1/0");

            TraineeFlowTests.Click(((Component)trainee.Resolve<IGUIService>().CurrentScreen).transform.Find("EndExercise").gameObject);
            RunUntil(instructor, () => (bool)instructor.Run(nameof(NetStation.ShowsMainMenu)));

            BeginPractice(trainee);
            instructor.Run(nameof(NetStation.LogIn));
            JoinTheSession(instructor, twice: true);
            Assert.Null(instructor.Run(nameof(NetStation.Popup)));
            // The next practice's truck begins with its glass whole and clean, at both stations, until the Glass breaks it.
            Assert.Equal("0/0", NetStation.TruckGlass());
            RunUntil(instructor, () => instructor.Run(nameof(NetStation.TruckGlass)) as string == "0/0");
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Failure/Glass");
            RunUntil(instructor, () => NetStation.TruckGlass() == "1/0" && instructor.Run(nameof(NetStation.TruckGlass)) as string == "1/0");
            instructor.Run(nameof(NetStation.ClickOnPIScreen), "Environment/LowIntensity");
            RunUntil(instructor, () => instructor.Run(nameof(NetStation.Popup)) != null);

            TraineeFlowTests.Click(((Component)trainee.Resolve<IGUIService>().CurrentScreen).transform.Find("EndExercise").gameObject);
            RunUntil(instructor, () => (bool)instructor.Run(nameof(NetStation.ShowsMainMenu)));
            Assert.Empty((List<string>)instructor.Field(nameof(NetStation.Exceptions)));
            Assert.Empty(exceptions);
        }

        /// <summary>
        /// The trainee's practices with the mining dumper, the excavator and the wheel loader (its
        /// practice screen's vehicles), each joined by the instructor's clicks: the trainee's levers
        /// raise the dumper's body, move the excavator's and the loader's arms and run the excavator's
        /// tracks, and at the instructor the copies' parts and the sand in the dumper's box follow them.
        /// Nothing throws at either station.
        /// </summary>
        [Fact]
        public void TheJoinedInstructorSeesTheMiningMachinesPartsFollowTheTraineesLevers()
        {
            OtherMachine instructor = OtherMachine.Get();
            instructor.Run(nameof(NetStation.Shutdown));
            var exceptions = new List<string>();
            DiContainer trainee = BootTrainee(Vector3.zero, exceptions);
            instructor.Run(nameof(NetStation.BootInstructorBehindTheChecks));
            var onScreen = OnGUIControllerForRewired.Instance;
            int[] levers = { RewiredActions.Machinery_Dump, RewiredActions.Machinery_Boom, RewiredActions.Machinery_Bucket, RewiredActions.Machinery_TracksForwards };
            foreach (string machine in new[] { "HD985", "PC3000", "WA900" })
            {
                DiContainer scene = BeginPractice(trainee, machine);
                JoinTheSession(instructor);
                string still = NetStation.DescribeSpawnedMachines();
                // The sand an excavator pours into the dumper's box (none in the others' buckets).
                var sand = scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.GetComponentInVehicle<SimulatorRelease_Asset.Assets.Scripts.ClassScripts.SandContainer>();
                sand.SetCargoRatio(machine == "HD985" ? 50f : 0f);
                foreach (int lever in levers)
                    onScreen.SetAction(VehicleSystemsTests.Action(lever), 1f);
                VehicleSystemsTests.Frames(30);
                foreach (int lever in levers)
                    onScreen.SetAction(VehicleSystemsTests.Action(lever), 0f);
                Assert.NotEqual(still, NetStation.DescribeSpawnedMachines());
                RunUntil(instructor, () => instructor.Run(nameof(NetStation.DescribeSpawnedMachines)) as string == NetStation.DescribeSpawnedMachines());
                Assert.Equal(machine == "HD985", NetStation.DescribeSpawnedMachines().EndsWith("Sand0.5"));

                TraineeFlowTests.Click(((Component)trainee.Resolve<IGUIService>().CurrentScreen).transform.Find("EndExercise").gameObject);
                RunUntil(instructor, () => (bool)instructor.Run(nameof(NetStation.ShowsMainMenu)));
                instructor.Run(nameof(NetStation.LogIn));
            }
            Assert.Empty((List<string>)instructor.Field(nameof(NetStation.Exceptions)));
            Assert.Empty(exceptions);
        }

        #endregion
    }
}
