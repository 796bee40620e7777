using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using Perception;
using Perception.Stimulus;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehiclePhysics;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The data bus writer publishing the user vehicle each frame and the vehicle's perception
    /// reporting the traffic signals to the traffic infraction actions.
    /// </summary>
    [Collection("Unity")]
    public class BusPerceptionTests : IDisposable
    {
        public void Dispose()
        {
            SMKMonoInstaller.Configuration = null;
            SMKMonoInstaller.SimMode = null;
            VehicleSystemsTests.ReleaseCabin();
        }

        #region Data bus writer

        /// <summary>
        /// The simulation after the boot, its scene loaded with the user truck, whose data bus
        /// writer the scene's installer placed; the cabin hands the steering wheel at 0.3 (its
        /// signal 0.65), the brake at 0.4 and the full beam switch on.
        /// </summary>
        private static (IDataBusService bus, BaseUserVehicle truck, DataBusWriter writer) WriterScene()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot);
            DiContainer scene = BootedSimulation.Load(boot);
            Assert.True(BootedSimulation.Loaded, BootTests.ShownPopup(boot)?.message.text);
            BabelInput.SetButtonValue(BabelSignal.Wheel, 0.65f);
            BabelInput.SetButtonValue(BabelSignal.Brake, 0.4f);
            BabelInput.SetButtonValue(BabelSignal.FullBeamLights, 1f);
            UnityPlayer.Run(2);
            return (scene.Resolve<IDataBusService>(), (BaseUserVehicle)scene.Resolve<IVehicleService>().MainVehicle, scene.Resolve<DataBusWriter>());
        }

        [Fact]
        public void TheWriterPublishesTheTrucksMotionInputsAndLightsEveryFrame()
        {
            var (bus, truck, flow) = WriterScene();
            VehicleBase physics = truck.Dynamics.VehicleBase;
            physics.speed = 10f;
            physics.transform.position = new Vector3(3f, 0f, 40f);
            UnityPlayer.Frame();

            Assert.Equal(36f, bus.Read<float>(DataBusKey.Velocity), 3);
            Assert.True(new Vector3(3f, 0f, 40f) == bus.Read<Vector3>(DataBusKey.UserPosition));
            Assert.Equal(0.3f, bus.Read<float>(DataBusKey.SteerPosition), 3);
            Assert.Equal(0.3f, bus.Read<float>(DataBusKey.SteeringInput), 3);
            Assert.Equal(0.4f, bus.Read<float>(DataBusKey.BrakePedal), 3);
            Assert.Equal(0.6f, bus.Read<float>(DataBusKey.TotalBrakePedal), 3);
            Assert.True(bus.Read<bool>(DataBusKey.HighBeamInput));
            Assert.False(bus.Read<bool>(DataBusKey.RightBlinkerLights));
            // A key holding false is found; a key nothing writes reads as its type's default.
            Assert.True(bus.TryRead(DataBusKey.RightBlinkerLights, out bool rightBlinker) && !rightBlinker);
            Assert.Equal(0f, bus.Read<float>(DataBusKey.RocksUnloadedOnGround));
            Assert.Equal(0, bus.Read<int>(DataBusKey.WiperStatus));

            physics.speed = 5f;
            BabelInput.SetButtonValue(BabelSignal.HandBrake, 1f);
            UnityPlayer.Run(3);

            Assert.Equal(18f, bus.Read<float>(DataBusKey.Velocity), 3);
            Assert.Equal(0f, bus.Read<float>(DataBusKey.TotalBrakePedal));
        }

        [Fact]
        public void ABreakdownIsPublishedUntilTheSceneEndsAndThenTheWriterStops()
        {
            var (bus, truck, flow) = WriterScene();
            UnityPlayer.Frame();
            truck.BreakdownController.Break(Id.Puncture);
            Assert.Equal(Id.Puncture, bus.Read<VehicleDynamics.Breakdown.Breakdown>(DataBusKey.Breakdown).Id);

            // The scene's end reaches the writer first.
            flow.FinalizeInScene();
            truck.Dynamics.VehicleBase.speed = 10f;
            truck.BreakdownController.Break(Id.BrakeFailure);
            UnityPlayer.Frame();

            Assert.Equal(0f, bus.Read<float>(DataBusKey.Velocity));
            Assert.Equal(Id.Puncture, bus.Read<VehicleDynamics.Breakdown.Breakdown>(DataBusKey.Breakdown).Id);
        }

        /// <summary>
        /// The snow plough of the trainee's exercise in the simulation after the boot: its lights
        /// writer publishes the emergency light the on-screen switch puts on, every frame without
        /// failing.
        /// </summary>
        [Fact]
        public void ThePloughsWriterPublishesItsEmergencyLight()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot, VehicleDatabase.MenuKey.Snow_Plough);
            DiContainer scene = BootedSimulation.Load(boot);
            Assert.True(BootedSimulation.Loaded, BootTests.ShownPopup(boot)?.message.text);
            var exceptions = new List<string>();
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
            var bus = scene.Resolve<IDataBusService>();
            UnityPlayer.Run(2);
            Assert.False(bus.Read<bool>(DataBusKey.SnowPlowLight));

            Rewired.ReInput.players.GetPlayer("Default").controllers.GetControllerWithTag<Rewired.CustomController>("OnGUI")
                .SetButtonValue(VehicleSystemsTests.Action(RewiredActions.SnowPlow_Snowplow_Emergency_Lights).name, true);
            UnityPlayer.Run(3);

            Assert.True(bus.Read<bool>(DataBusKey.SnowPlowLight));
            Assert.Empty(exceptions);
        }

        #endregion

        #region Perception

        /// <summary>
        /// The scenery's road north from the spawn zone at the origin, a point every 5 m: lane 0
        /// (z 0 to 55) goes on to lane 1 (z 80 to 135) through a connector closed by lane 0's red
        /// light, lane 1 to lane 2 (z 160 to 215) through a connector with a stop; each point lists
        /// the points before and after it on the way.
        /// </summary>
        private static void LightAndStopRoad(SceneryData scenery)
        {
            VehicleTests.AddSpawnZone(1, Vector3.zero);
            var way = new List<(TSPoints point, TSPoints.PointReference reference)>();
            TSPoints[] Points(int lane, int connector, float fromZ, int count)
            {
                TSPoints[] points = Enumerable.Range(0, count).Select(i => new TSPoints
                {
                    point = new Vector3(0f, 0f, fromZ + 5f * i),
                    distanceToNextPoint = 5f,
                    otherConnectorsPoints = new TSPoints.PointReference[0]
                }).ToArray();
                way.AddRange(points.Select((point, i) => (point, new TSPoints.PointReference { lane = lane, connector = connector, pointIndex = i })));
                return points;
            }
            var light = new GameObject("TrafficLight").AddComponent<TSTrafficLight>();
            light.lights = new[] { new TSTrafficLight.TSLight { lightType = TSTrafficLight.LightType.Red } };
            TSLaneInfo[] lanes = Enumerable.Range(0, 3).Select(lane => new TSLaneInfo
            {
                points = Points(lane, -1, 80f * lane, 12),
                connectors = lane == 2 ? new TSLaneConnector[0] : new[]
                {
                    new TSLaneConnector { points = Points(lane, 0, 80f * lane + 60f, 3), nextLane = lane + 1,
                        connectorReservedByTrafficLight = lane == 0, userForcedStop = lane == 1 }
                },
                conectorA = new Vector3(0f, 0f, 80f * lane),
                maxSpeed = 50f,
                vehicleType = (TSLaneInfo.VehicleType)(1 << (int)TSLaneInfo.VehicleType.Car),
                totalDistance = 55f,
                trafficDensity = 1f,
                trafficLight = lane == 0 ? light : null
            }).ToArray();
            for (int i = 0; i < way.Count; i++)
            {
                way[i].point.nearbyPoints = new[] { i - 1, i + 1 }.Where(n => n >= 0 && n < way.Count).Select(n => way[n].reference).ToArray();
            }
            var road = new GameObject("Road").AddComponent<TSMainManager>();
            road.lanes = lanes;
            scenery.trafficSpawner = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Traffic/TrafficSpawner")).GetComponent<SMKTrafficSpawner>();
            scenery.trafficSpawner.manager = road;
            scenery.unusedAssetsPosition = new Vector3(0f, -500f, 0f);
        }

        /// <summary>
        /// The simulation after the boot with the catalogue's truck and the scenery's objects given,
        /// the truck put at the origin facing north; the exceptions logged from then on are kept.
        /// </summary>
        private static (DiContainer scene, BaseUserVehicle truck, List<string> exceptions) PerceptionScene(Action<SceneryData> sceneryObjects = null)
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot);
            DiContainer scene = BootedSimulation.Load(boot, sceneryObjects);
            Assert.True(BootedSimulation.Loaded, BootTests.ShownPopup(boot)?.message.text);
            var truck = (BaseUserVehicle)scene.Resolve<IVehicleService>().MainVehicle;
            truck.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
            var exceptions = new List<string>();
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
            UnityPlayer.Run(2);
            return (scene, truck, exceptions);
        }

        /// <summary>
        /// A scene's traffic signal detector (the test data's FSM, its actions injected by the scene)
        /// watching the main vehicle's perception for a red light run and a stop's intersection
        /// entered.
        /// </summary>
        private static PlayMakerFSM Detector(DiContainer scene)
        {
            var detector = new GameObject("TrafficSignalDetector");
            detector.SetActive(false);
            detector.AddComponent<PlayMakerFSM>().LoadDefinition(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "fsm", "TrafficSignalDetector.xml")));
            detector.AddComponent<FsmInjector>();
            scene.InjectGameObject(detector);
            detector.SetActive(true);
            return detector.GetComponent<PlayMakerFSM>();
        }

        /// <summary>The physics' part: the truck is driven north, 5 m a step, two frames a step.</summary>
        private static void Drive(BaseUserVehicle truck, float fromZ, float toZ)
        {
            for (float z = fromZ; z <= toZ; z += 5f)
            {
                truck.transform.position = new Vector3(0f, 0f, z);
                UnityPlayer.Run(2);
            }
        }

        /// <summary>
        /// The catalogue's truck, loaded, driven along the road: on the red light's connector its
        /// perception reports the red light being crossed, which the red light action of a scene's
        /// detector sends; on the stop's, the stop being entered; its road sensor reads the truck's
        /// allowed lanes from the catalogue, and nothing fails on the way.
        /// </summary>
        [Fact]
        public void TheLoadedTruckPerceivesTheRedLightAndTheStopItCrossesOnLanesForIt()
        {
            var (scene, truck, exceptions) = PerceptionScene(LightAndStopRoad);
            IVehiclePerceptionController perception = truck.PerceptionController;
            PlayMakerFSM lightDetector = Detector(scene);

            Drive(truck, 0f, 65f);
            Assert.True(perception.HasTrafficLight);
            Assert.Equal(TSTrafficLight.LightType.Red, perception.TrafficLightColor);
            Assert.Equal(PrioritySignalStimulus.IntersectionStatus.Doing, perception.CurrentTrafficLightStatus);
            Assert.Equal("RanRedLight", lightDetector.ActiveStateName);

            Drive(truck, 70f, 135f);
            PlayMakerFSM stopDetector = Detector(scene);
            Assert.True(perception.IsInCorrectLane);
            Drive(truck, 140f, 145f);
            Assert.True(perception.HasStop);
            Assert.Equal(PrioritySignalStimulus.IntersectionStatus.Doing, perception.CurrentStopStatus);
            Assert.Equal("EnteredStop", stopDetector.ActiveStateName);
            Assert.Empty(exceptions);
        }

        /// <summary>
        /// What the engine reports entering the truck's collider awareness: an object at a position
        /// with a trigger box and the components given.
        /// </summary>
        private static GameObject SeenTrigger(IVehiclePerceptionController perception, Vector3 position, Action<GameObject> build = null)
        {
            var seen = new GameObject("Seen");
            seen.transform.position = position;
            seen.AddComponent<BoxCollider>().isTrigger = true;
            build?.Invoke(seen);
            ((Component)perception).GetComponentInChildren<Perception.Awareness.ColliderAwareness>().OnTriggerEnter(seen.GetComponent<Collider>());
            return seen;
        }

        private static void StopTrigger(GameObject trigger)
        {
            trigger.AddComponent<MultiTag>().Tags.Add(Tags.StopTrigger);
            trigger.AddComponent<RigidBodyObservable>();
        }

        /// <summary>
        /// The loaded truck's sight: an object seen only by its trigger stands at its distance
        /// (outside the blind spot); of two stop triggers in sight, the truck's body passing through
        /// one and entering the other counts one exit and two entries.
        /// </summary>
        [Fact]
        public void TheLoadedTrucksSightPlacesWhatItSeesAndCountsTheStopTriggersItsBodyCrosses()
        {
            var (scene, truck, exceptions) = PerceptionScene();
            IVehiclePerceptionController perception = truck.PerceptionController;

            SeenTrigger(perception, new Vector3(17f, 0f, 0f));
            UnityPlayer.Run(2);
            Assert.False(perception.IsEntityInBlindSpot);

            GameObject first = SeenTrigger(perception, new Vector3(0f, 0f, 5f), StopTrigger);
            GameObject second = SeenTrigger(perception, new Vector3(0f, 0f, 10f), StopTrigger);
            Collider body = truck.Physics.GetComponentsInChildren<Collider>().Single(collider => collider.CompareTag("Player"));
            int entered = 0, left = 0;
            perception.OnStopTriggerEnterFromRightAngle += () => entered++;
            perception.OnStopTriggerExit += () => left++;
            UnityPlayer.Run(2);

            first.SendMessage("OnTriggerEnter", body);
            first.SendMessage("OnTriggerExit", body);
            second.SendMessage("OnTriggerEnter", body);

            Assert.Equal(1, left);
            Assert.Equal(2, entered);
            Assert.Empty(exceptions);
        }

        #endregion
    }
}
