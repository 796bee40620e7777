using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.ParameterDB;
using TellaDor.Factories;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using minimap;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zenject;
using ZenFulcrum.EmbeddedBrowser;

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
        private static T Live<T>(string path) where T : Component
        {
            return GameObject.Find("InGamePIScreen/" + path).GetComponent<T>();
        }

        #region The joined instructor's panels

        /// <summary>
        /// What the joined instructor's PI screen shows, read on its own machine.
        /// </summary>
        public static class PIStation
        {
            private static Transform Screen => UnityEngine.Object.FindObjectOfType<HSCR_InGamePIScreen>().transform;

            /// <summary>
            /// The PI screen's buttons whose image shows their pressed sprite (highlighted), by name.
            /// </summary>
            public static string Lit()
            {
                return string.Join(" ", Screen.GetComponentsInChildren<Toggle>()
                    .Where(toggle => toggle.targetGraphic is Image image && image.sprite != null && image.sprite == toggle.spriteState.pressedSprite)
                    .Select(toggle => toggle.name));
            }

            /// <summary>
            /// The PI's and the PO's camera behaviours and their targets; then whether both target
            /// the copy of the trainee's vehicle.
            /// </summary>
            public static string Cameras()
            {
                var cameras = NetworkSyncTests.NetStation.Scene.Resolve<IAWSPIPOCameraService>();
                GameObject copy = NetworkSyncTests.NetStation.Scene.Resolve<VehicleDynamics.IVehicleService>().RemoteMotorVehicle.Transform.gameObject;
                var behaviours = new[] { cameras.PILogicCamera.CurrentBehaviour, cameras.POLogicCamera.CurrentBehaviour };
                return string.Join(" ", behaviours.Select(b => b.Behaviour)) + " " + behaviours.All(b => b.Target == copy);
            }

            /// <summary>The web panel's page, title and browser's alpha, and whether the telemetry view shows.</summary>
            public static string WebPanel()
            {
                return Screen.Find("Socrates/Browser").GetComponent<Browser>().Url + " " + Screen.Find("Socrates/Title").GetComponent<Text>().text + " "
                    + Screen.Find("Socrates/Browser").GetComponent<CanvasGroup>().alpha + " " + Screen.Find("Socrates/TelemetryCam").gameObject.activeInHierarchy;
            }

            /// <summary>
            /// The web panel's switch, then its menu's web entry, clicked (their pointer click
            /// handlers, as the event system calls them).
            /// </summary>
            public static void ShowTheWebPage()
            {
                foreach (string path in new[] { "Socrates/Switch", "Socrates/Menu/Web" })
                    ExecuteEvents.Execute(Screen.Find(path).gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            }

            /// <summary>True while something listens for the station's network errors.</summary>
            public static bool ListenedForErrors()
            {
                return typeof(NetworkMessageService).GetField("onNetError", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .GetValue(NetworkSyncTests.NetStation.Station.Resolve<INetworkMessageService>()) != null;
            }
        }

        /// <summary>
        /// The trainee's practice (the truck with trailer, its scenery's spawn point 3 off the road)
        /// begun by its flow's screens; the instructor station, both booted behind the checks by their
        /// products, joins it by its clicks. On the PI screen, by the mouse: a charge level's button
        /// presses its action on the trainee and is the only one lit; the free PI camera, while the
        /// PO clones the PI, puts both free cameras on the copy of the trainee's vehicle, and a
        /// driving PO camera ends the clone; the web panel shows the training server's page and
        /// switches from the telemetry view to it. The trainee refuses an accident while its truck
        /// is off the road: the traffic intensity panel goes back to none. Once the trainee's
        /// session closes, no panel of the instructor listens for network errors; nothing throws.
        /// </summary>
        [Fact]
        public void TheJoinedInstructorsPanelsShowItsChoicesAndTakeBackThoseTheTraineeRefuses()
        {
            NetworkSyncTests.OtherMachine instructor = NetworkSyncTests.OtherMachine.Get();
            instructor.Run(nameof(NetworkSyncTests.NetStation.Shutdown));
            var exceptions = new List<string>();
            DiContainer trainee = NetworkSyncTests.BootTrainee(new Vector3(200f, 0f, 0f), exceptions);
            HDES_FreePracticeMenu practice = TraineeFlowTests.Practice(trainee.Resolve<IGUIService>());
            TraineeFlowTests.Click(practice.GridGameObject.transform.GetChild(1).gameObject);
            TraineeFlowTests.Click(practice.AcceptButton.gameObject);
            TraineeFlowTests.TypeOnTheIdForm("52998224725");
            DiContainer scene = BootedSimulation.AwaitLoad();
            Assert.True(BootedSimulation.Loaded);
            var presses = new List<int>();
            scene.Resolve<IInputService>().SubscribeButtonPressed(e => presses.Add(RewiredActions.Cargo_Weight25), RewiredActions.Cargo_Weight25);
            scene.Resolve<IInputService>().SubscribeButtonPressed(e => presses.Add(RewiredActions.Cargo_Weight50), RewiredActions.Cargo_Weight50);
            instructor.Run(nameof(NetworkSyncTests.NetStation.BootInstructorBehindTheChecks));
            NetworkSyncTests.JoinTheSession(instructor);
            string Lit() => (string)instructor.Run(typeof(PIStation), nameof(PIStation.Lit));
            void ClickOnPIScreen(string path) => instructor.Run(nameof(NetworkSyncTests.NetStation.ClickOnPIScreen), path);

            ClickOnPIScreen("ChargeLevel/Charge25");
            ClickOnPIScreen("ChargeLevel/Charge50");
            NetworkSyncTests.RunUntil(instructor, () => presses.Count == 2);
            Assert.Equal(new[] { RewiredActions.Cargo_Weight25, RewiredActions.Cargo_Weight50 }, presses);
            Assert.Contains("Charge50", Lit().Split(' '));
            Assert.DoesNotContain("Charge25", Lit().Split(' '));

            Assert.Contains("Clone", Lit().Split(' '));
            ClickOnPIScreen("Cameras/FreePI");
            Assert.Equal("FreePI FreePO Clone", instructor.Run(nameof(NetworkSyncTests.NetStation.ShownOn), "Cameras"));
            Assert.Equal("FREE FREE True", instructor.Run(typeof(PIStation), nameof(PIStation.Cameras)));
            ClickOnPIScreen("Cameras/DrivingPO");
            Assert.Equal("DrivingPO FreePI", instructor.Run(nameof(NetworkSyncTests.NetStation.ShownOn), "Cameras"));
            Assert.DoesNotContain("Clone", Lit().Split(' '));

            Assert.Equal("http://localhost:8080/socrates Telemetría 0 True", instructor.Run(typeof(PIStation), nameof(PIStation.WebPanel)));
            instructor.Run(typeof(PIStation), nameof(PIStation.ShowTheWebPage));
            Assert.Equal("http://localhost:8080/socrates Web de formación 1 False", instructor.Run(typeof(PIStation), nameof(PIStation.WebPanel)));

            var truck = (TellaDor.Vehicles.BaseUserVehicle)scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle;
            float traffic = -1f;
            scene.Resolve<ITrafficService>().OnTrafficIntensityChanged += intensity => traffic = intensity;
            ClickOnPIScreen("TrafficIntensity/Many");
            ClickOnPIScreen("Spawn/Spawn3");
            NetworkSyncTests.RunUntil(instructor, () => traffic == 1f && truck.transform.position == new Vector3(200f, 0f, 0f));
            Assert.Equal("Many", instructor.Run(nameof(NetworkSyncTests.NetStation.ShownOn), "TrafficIntensity"));
            ClickOnPIScreen("Traffic/Accident");
            NetworkSyncTests.RunUntil(instructor, () => (string)instructor.Run(nameof(NetworkSyncTests.NetStation.ShownOn), "TrafficIntensity") == "None");

            TraineeFlowTests.Click(((Component)trainee.Resolve<IGUIService>().CurrentScreen).transform.Find("EndExercise").gameObject);
            NetworkSyncTests.RunUntil(instructor, () => (bool)instructor.Run(nameof(NetworkSyncTests.NetStation.ShowsMainMenu)));
            Assert.False((bool)instructor.Run(typeof(PIStation), nameof(PIStation.ListenedForErrors)));
            Assert.Empty((List<string>)instructor.Field(nameof(NetworkSyncTests.NetStation.Exceptions)));
            Assert.Empty(exceptions);
        }

        #endregion

        #region Menu widgets

        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child.GetComponent<T>() ?? child.AddComponent<T>();
        }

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
        /// The trainee's simulation after the boot with the catalogue's truck, its scenery (300 in
        /// radius) holding the usual objects and those given; the scene shows the PI screen (its
        /// ChangeScreenInDecoratorScene) as a station that joined its session (the context names
        /// it). Its minimap, hidden until the cameras panel's minimap toggle shows it, 200 x 200
        /// with a square view.
        /// </summary>
        private static (DiContainer scene, LogicMinimap minimap) ShowMinimap(Action<SceneryData> objects = null)
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot);
            DiContainer scene = BootedSimulation.Load(boot, scenery =>
            {
                BootedSimulation.Objects(scenery);
                scenery.SceneryRadius = 300f;
                objects?.Invoke(scenery);
            });
            Assert.True(BootedSimulation.Loaded);
            boot.Resolve<IContextService>().SetVariableValue(ContextParamKeys.PARAM_REMOTE_SERIAL_NUMBER, "SN-0042");
            var screen = new GameObject("ScreenChange");
            screen.SetActive(false);
            screen.AddComponent<ChangeScreenInDecoratorScene>().ScreenName = "InGamePIScreen";
            scene.InjectGameObject(screen);
            screen.SetActive(true);
            UnityPlayer.Frame();
            LogicMinimap minimap = scene.Resolve<IMiniMapService>().MiniMap;
            minimap.MinimapCamera.aspect = 1f;
            Assert.False(minimap.MinimapCamera.enabled);
            Assert.False(minimap.MMUIRoot.gameObject.activeSelf);
            Live<Toggle>("Cameras/Minimap").isOn = true;
            Assert.True(minimap.MMUIRoot.gameObject.activeSelf);
            minimap.MMUIRoot.sizeDelta = new Vector2(200, 200);
            return (scene, minimap);
        }

        /// <summary>
        /// The minimap places the truck's, a traffic car's, the scenery's item's and its point of
        /// interest's icons where its camera sees them, the driven truck's where its body is. The
        /// instructor's buttons, relayed by the trainee's host, each act once: the animal button
        /// spawns an animal crossing the road, the daytime button moves to the next daytime, and
        /// the spawn button puts the truck's body back at the spawn point.
        /// </summary>
        [Fact]
        public void TheSimulationsMinimapShowsTheTruckTheTrafficAndTheSceneryItemsAndThePIButtonsActOnceEach()
        {
            (DiContainer scene, LogicMinimap minimap) = ShowMinimap(scenery =>
            {
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("MinimapItem")).transform.position = new Vector3(100f, 0f, 240f);
                var point = new GameObject("Tower").AddComponent<PointOfInterestDescriptor>();
                typeof(PointOfInterestDescriptor).GetField("_itemInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(point, new bl_MMItemInfo { Position = new Vector3(30f, 5f, -20f), Size = 20, Color = Color.white });
            });
            var crossing = new List<TCrossingEntityType>();
            scene.Resolve<ITrafficService>().OnCrossingEntitySpawned += crossing.Add;
            var environment = scene.Resolve<IEnvironmentService>();
            TDaytime daytime = environment.EnvironmentConfig.CurrentDaytime;
            var daytimes = new List<TDaytime>();
            environment.OnEnvConfiguration += (day, weather, ambient, intensity) => daytimes.Add(day);
            // The truck driven off the road: the physics moves its body, a child of its root.
            Transform truck = ((TellaDor.Vehicles.BaseUserVehicle)scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle).Physics.transform;
            truck.position += new Vector3(10f, 0f, 40f);

            scene.Resolve<INetworkMessageService>().ServerSendMessageToAll(NetMessageType.PI_EVENT, new PIEventNetMessage(RewiredActions.Traffic_Animal));
            scene.Resolve<INetworkMessageService>().ServerSendMessageToAll(NetMessageType.PI_EVENT, new PIEventNetMessage(RewiredActions.Environment_ChangeDaytime));
            UnityPlayer.Run(200);

            // Where the camera looking down sees a point, on the map 200 wide for its view twice its half height.
            Vector3 centre = minimap.MinimapCamera.transform.position;
            Vector2 Seen(Vector3 target) => new Vector2(target.x - centre.x, target.z - centre.z) * (100f / minimap.MinimapCamera.orthographicSize);
            List<Vector2> icons = minimap.MMUIRoot.Cast<RectTransform>().Select(icon => icon.anchoredPosition).ToList();
            Transform car = UnityEngine.Object.FindObjectOfType<SMKTrafficAI>().transform;
            Assert.All(new[] { Seen(truck.position), Seen(car.position), Seen(new Vector3(100f, 0f, 240f)), Seen(new Vector3(30f, 5f, -20f)) },
                seen => Assert.Contains(icons, icon => Vector2.Distance(icon, seen) < 0.01f));
            Assert.Equal(new[] { TCrossingEntityType.animal }, crossing);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<CrossingEntityMovement>(), entity => entity.Type == TCrossingEntityType.animal);
            // The trainee stands still, and the animal walks across the road (its lanes run north).
            Assert.All(UnityEngine.Object.FindObjectsOfType<CrossingEntityMovement>(), entity => Assert.Equal(0f, entity.transform.forward.z, 3));
            Assert.NotEqual(daytime, Assert.Single(daytimes));

            scene.Resolve<INetworkMessageService>().ServerSendMessageToAll(NetMessageType.PI_EVENT, new PIEventNetMessage(RewiredActions.Debug_SpawnStudentOn1));
            UnityPlayer.Run(10);
            Assert.Equal(scene.Resolve<ISpawnPointService>().CurrentSpawnPoint.CalculatedSpawnPoint, truck.position);
        }

        [Fact]
        public void ItemsOnTheLeftAndOnTheRightEdgeOfTheMapAreBothOffIt()
        {
            LogicMinimap minimap = ShowMinimap().minimap;
            Vector3 centre = minimap.MinimapCamera.transform.position;
            float half = minimap.MinimapCamera.orthographicSize;

            minimap.CreateNewItem(new bl_MMItemInfo { Position = new Vector3(centre.x - half, 5, centre.z), Size = 20, Color = Color.white });
            minimap.CreateNewItem(new bl_MMItemInfo { Position = new Vector3(centre.x + half, 5, centre.z), Size = 20, Color = Color.white });
            UnityPlayer.Frame();

            RectTransform left = minimap.MMUIRoot.Cast<RectTransform>().Single(icon => Mathf.Abs(icon.anchoredPosition.x + 100f) < 1e-3f && Mathf.Abs(icon.anchoredPosition.y) < 1e-3f);
            RectTransform right = minimap.MMUIRoot.Cast<RectTransform>().Single(icon => Mathf.Abs(icon.anchoredPosition.x - 100f) < 1e-3f && Mathf.Abs(icon.anchoredPosition.y) < 1e-3f);
            Assert.Equal(right.sizeDelta, left.sizeDelta);
        }

        [Fact]
        public void TheMapDragsWithinTheSceneryAndZoomsBetweenItsHeights()
        {
            LogicMinimap minimap = ShowMinimap().minimap;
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
            Assert.Equal(300f, minimap.transform.position.x, 2);
            Assert.Equal(0f, minimap.transform.position.z, 2);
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

            // Reversing reads as the same speed; past the dial's end the needle stays at it, reached
            // the short way past 180 degrees, never back through the dial's start.
            truck.speed = -150f / 3.6f;
            float lowest = 360f;
            for (int frame = 0; frame < 500; frame++)
            {
                UnityPlayer.Frame();
                lowest = Mathf.Min(lowest, pivot.eulerAngles.z);
            }

            Assert.Equal(120f, pivot.eulerAngles.z, 1);
            Assert.True(lowest > 119f, "lowest angle " + lowest);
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
