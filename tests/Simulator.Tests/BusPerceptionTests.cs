using System;
using System.Collections.Generic;
using System.IO;
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.SimulatorModes;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehiclePhysics;
using Xunit;
using Zenject;
using static Simulator.Tests.GuiServiceTests;

namespace Simulator.Tests
{
    /// <summary>
    /// The data bus writer publishing the user vehicle each frame (J13) and the vehicle's perception
    /// reporting the traffic signals to the traffic infraction actions (J14).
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

        #region Data bus writer (J13)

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

        #endregion

        #region Perception (J14)

        /// <summary>
        /// A truck from the test data with its consciousness, its perception (priority and road
        /// sensors on) and its traffic awareness, the user vehicle of the scene; a traffic detector
        /// FSM watching it with the red-light and stop actions; the traffic service's signal events
        /// kept so the test can raise them.
        /// </summary>
        private static (PlayMakerFSM detector, IVehiclePerceptionController perception, Dictionary<string, Delegate> traffic) PerceptionScene(string truckPrefab = "PerceptionTruck")
        {
            UnityPlayer.Reset();
            Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
            var traffic = new Dictionary<string, Delegate>();
            Func<object[], object> Keep(string name) => a => { traffic[name] = (Delegate)a[0]; return null; };
            BaseUserVehicle truck = null;
            var container = new DiContainer();
            container.Bind<IVehicleService>().FromInstance(Fake<IVehicleService>.With(("get_MainVehicle", a => truck),
                ("get_IsServiceReady", a => true), ("SubscribeVehicleReady", a => { ((Action)a[0])(); return null; })));
            container.Bind<ITrafficService>().FromInstance(Fake<ITrafficService>.With(
                ("add_TrafficLightWatched", Keep("TrafficLightWatched")), ("add_TrafficLightCrossed", Keep("TrafficLightCrossed")),
                ("add_StopWatched", Keep("StopWatched")), ("add_StopCrossed", Keep("StopCrossed")), ("add_VehicleBehind", Keep("VehicleBehind"))));
            container.Bind<IOrchestrator>().FromInstance(Fake<IOrchestrator>.With());

            truck = container.InstantiatePrefabResource(truckPrefab).GetComponent<BaseUserVehicle>();
            PlayMakerFSM detector = container.InstantiatePrefabResource("TrafficSignalDetector").GetComponent<PlayMakerFSM>();
            UnityPlayer.Frame();
            return (detector, truck.PerceptionController, traffic);
        }

        private static TSTrafficLight Light(TSTrafficLight.LightType lamp)
        {
            TSTrafficLight light = new GameObject("TrafficLight").AddComponent<TSTrafficLight>();
            light.lights = new[] { new TSTrafficLight.TSLight { lightType = lamp } };
            return light;
        }

        [Fact]
        public void TheTrucksPerceptionReportsARedLightAheadAndCrossingItRunsTheRedLight()
        {
            var (detector, perception, traffic) = PerceptionScene();
            TSTrafficLight light = Light(TSTrafficLight.LightType.Red);

            traffic["TrafficLightWatched"].DynamicInvoke(light);
            UnityPlayer.Run(2);
            Assert.True(perception.HasTrafficLight);
            Assert.Equal(TSTrafficLight.LightType.Red, perception.TrafficLightColor);
            Assert.Equal("Watch", detector.ActiveStateName);

            traffic["TrafficLightCrossed"].DynamicInvoke(light);
            UnityPlayer.Run(2);
            Assert.Equal("RanRedLight", detector.ActiveStateName);
        }

        [Fact]
        public void TheNextLightWatchedGivesItsOwnColour()
        {
            var (detector, perception, traffic) = PerceptionScene();

            traffic["TrafficLightWatched"].DynamicInvoke(Light(TSTrafficLight.LightType.Green));
            UnityPlayer.Run(2);
            traffic["TrafficLightWatched"].DynamicInvoke(Light(TSTrafficLight.LightType.Red));
            UnityPlayer.Run(2);

            Assert.Equal(TSTrafficLight.LightType.Red, perception.TrafficLightColor);
        }

        [Fact]
        public void AnEmergencyVehicleBehindAfterAnotherCarIsPerceivedAtItsDistance()
        {
            var (detector, perception, traffic) = PerceptionScene();
            VehicleAroundEventsArg Behind(float distance, bool emergency) =>
                new VehicleAroundEventsArg(new TrafficVehicleData(TSLaneInfo.VehicleType.Car, 10f, 4f, 1.5f), distance, null, emergency);

            traffic["VehicleBehind"].DynamicInvoke(Behind(8f, false));
            UnityPlayer.Run(2);
            traffic["VehicleBehind"].DynamicInvoke(Behind(6f, true));
            UnityPlayer.Run(2);

            Assert.True(perception.HasEmergencyVehicleBehind);
            Assert.Equal(6f, perception.EmergencyVehicleDistance);
        }

        [Fact]
        public void CrossingAGreenLightSendsNothingAndEnteringAStopsIntersectionSendsTheStop()
        {
            var (detector, perception, traffic) = PerceptionScene();
            TSTrafficLight light = Light(TSTrafficLight.LightType.Green);

            traffic["TrafficLightWatched"].DynamicInvoke(light);
            traffic["TrafficLightCrossed"].DynamicInvoke(light);
            traffic["StopWatched"].DynamicInvoke(new TSPoints());
            UnityPlayer.Run(2);
            Assert.True(perception.HasStop);
            Assert.Equal("Watch", detector.ActiveStateName);

            traffic["StopCrossed"].DynamicInvoke(new TSPoints());
            UnityPlayer.Run(2);
            Assert.Equal("EnteredStop", detector.ActiveStateName);
        }

        /// <summary>
        /// What the truck's collider awareness (all layers) sees: an object at a position with a
        /// trigger box and the components given.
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

        [Fact]
        public void AnObjectSeenOnlyByItsTriggerStandsAtItsDistanceOutsideTheBlindSpot()
        {
            var (detector, perception, traffic) = PerceptionScene("SightTruck");

            SeenTrigger(perception, new Vector3(17f, 0f, 0f));
            UnityPlayer.Run(2);

            Assert.False(perception.IsEntityInBlindSpot);
        }

        [Fact]
        public void LeavingOneStopTriggerKeepsAnotherInSightCounted()
        {
            var (detector, perception, traffic) = PerceptionScene("SightTruck");
            GameObject first = SeenTrigger(perception, new Vector3(0f, 0f, 5f), StopTrigger);
            GameObject second = SeenTrigger(perception, new Vector3(0f, 0f, 10f), StopTrigger);
            var player = new GameObject("Player") { tag = "Player" }.AddComponent<BoxCollider>();
            int entered = 0, left = 0;
            perception.OnStopTriggerEnterFromRightAngle += () => entered++;
            perception.OnStopTriggerExit += () => left++;
            UnityPlayer.Run(2);

            first.SendMessage("OnTriggerExit", player);
            second.SendMessage("OnTriggerEnter", player);

            Assert.Equal(1, left);
            Assert.Equal(1, entered);
        }

        [Fact]
        public void ATruckWhoseOnlySensorIsItsStopTriggerSensorCountsTheStopTriggers()
        {
            var (detector, perception, traffic) = PerceptionScene("StopTriggerTruck");
            GameObject trigger = SeenTrigger(perception, new Vector3(0f, 0f, 5f), StopTrigger);
            int entered = 0;
            perception.OnStopTriggerEnterFromRightAngle += () => entered++;
            UnityPlayer.Run(2);

            trigger.SendMessage("OnTriggerEnter", new GameObject("Player") { tag = "Player" }.AddComponent<BoxCollider>());

            Assert.True(perception.IsPerceptionEnabled);
            Assert.Equal(1, entered);
        }

        #endregion
    }
}
