using System;
using System.Linq;
using System.Threading;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Xunit;
using Zenject;
using static Simulator.Tests.NetworkSyncTests;

namespace Simulator.Tests
{
    /// <summary>
    /// The sync behaviours NetGameObjectUtils puts on a networked vehicle part, between a host on
    /// the other machine and a client on this one (NetworkSyncTests' stations).
    /// </summary>
    [Collection("Unity")]
    public class NetworkObjectSyncTests
    {
        #region Station

        /// <summary>
        /// The vehicle parts both stations know, made networked by ToNetGameObject and registered
        /// as spawnable (each load context its own).
        /// </summary>
        public static class VehicleStation
        {
            /// <summary>
            /// A vehicle's lights: a position lamp and two brake lamps, all off.
            /// </summary>
            public static void RegisterLights()
            {
                var lights = new GameObject("TruckLights");
                lights.AddComponent<NetworkIdentity>();
                lights.AddComponent<NetworkTransform>();
                var descriptor = lights.AddComponent<VehicleLightsDescriptor>();
                descriptor.positionLights = new[] { Lamp(lights, "Position") };
                descriptor.brakeLights = new[] { Lamp(lights, "BrakeLeft"), Lamp(lights, "BrakeRight") };
                Register(lights);
            }

            /// <summary>
            /// A truck model with a door (its animator and leaf) and an axle of two wheels.
            /// </summary>
            public static void RegisterTruck()
            {
                var truck = new GameObject("Truck");
                truck.AddComponent<NetworkIdentity>();
                Transform cab = Child(truck.transform, "CabDoors");
                Child(cab, "Door_01");
                truck.AddComponent<DoorsHandler>().doorsDescritors.Add(
                    new DoorsHandler.DoorDescriptor { animator = cab.gameObject.AddComponent<Animator>() });
                truck.AddComponent<WheelsDescriptor>().axles.Add(new WheelsDescriptor.Axle
                {
                    uniqueWheel = new WheelsDescriptor.WheelDescriptor(),
                    leftWheel = new WheelsDescriptor.WheelDescriptor { wheel = Child(truck.transform, "WheelLeft") },
                    rightWheel = new WheelsDescriptor.WheelDescriptor { wheel = Child(truck.transform, "WheelRight") }
                });
                Register(truck);
            }

            private static void Register(GameObject part)
            {
                part.ToNetGameObject();
                Resources.Register(part.name, part);
                NetStation.Station.Resolve<INetworkService>().RegisterSpawnableObject(part);
            }

            private static Transform Child(Transform parent, string name)
            {
                var child = new GameObject(name);
                child.transform.SetParent(parent, false);
                return child.transform;
            }

            private static Light Lamp(GameObject lights, string name)
            {
                Light lamp = Child(lights.transform, name).gameObject.AddComponent<Light>();
                lamp.enabled = false;
                return lamp;
            }

            /// <summary>
            /// Host side: the parts made in the simulation scene (through its container, with the
            /// orchestrator's, vehicle's and spawn installers, as the spawn service does) and spawned by the
            /// network service.
            /// </summary>
            public static void SpawnParts()
            {
                DiContainer scene = NetStation.LoadScene(o =>
                {
                    var vehicleInstaller = o.AddComponent<VehicleInstaller>();
                    vehicleInstaller.vehicleSettings = new VehicleInstaller.Settings { userVehicleManagerPrefab = Resources.Load<GameObject>("UserVehicleManager") };
                    return new MonoInstaller[] { o.AddComponent<OrchestratorInstaller>(), vehicleInstaller, o.AddComponent<SpawnInstaller>() };
                });
                scene.InstantiatePrefab(Resources.Load<GameObject>("TruckLights"));
                scene.InstantiatePrefab(Resources.Load<GameObject>("Truck"));
                NetStation.Station.Resolve<INetworkService>().SpawnSceneObjects();
            }

            public static void SwitchBrakes()
            {
                foreach (Light lamp in Lights().brakeLights)
                {
                    lamp.enabled = !lamp.enabled;
                }
            }

            public static void OpenDoorAndTurnWheel()
            {
                Transform truck = UnityEngine.Object.FindObjectOfType<DoorsHandler>().transform;
                truck.Find("CabDoors/Door_01").localRotation = Quaternion.Euler(0, 70, 0);
                truck.Find("WheelLeft").localRotation = Quaternion.Euler(45, 0, 0);
            }

            /// <summary>
            /// Which lamps this station shows on; null before it has the lights.
            /// </summary>
            public static string DescribeLights()
            {
                VehicleLightsDescriptor lights = Lights();
                return lights == null ? null : string.Join(" ", lights.positionLights.Concat(lights.brakeLights).Select(l => l.enabled ? "on" : "off"));
            }

            /// <summary>
            /// The door leaf's and left wheel's rotations and whether the door animator runs, as
            /// this station shows them; null before it has the truck.
            /// </summary>
            public static string DescribeTruck()
            {
                DoorsHandler doors = UnityEngine.Object.FindObjectOfType<DoorsHandler>();
                if (doors == null)
                {
                    return null;
                }
                return NetStation.Describe(Vector3.zero, doors.transform.Find("CabDoors/Door_01").localRotation) + " " +
                       NetStation.Describe(Vector3.zero, doors.transform.Find("WheelLeft").localRotation) + " " +
                       doors.doorsDescritors[0].animator.enabled;
            }

            private static VehicleLightsDescriptor Lights()
            {
                return UnityEngine.Object.FindObjectOfType<VehicleLightsDescriptor>();
            }
        }

        /// <summary>
        /// Both stations know the parts; the host has spawned them and the client has its copies.
        /// </summary>
        private static OtherMachine PartsOnBothStations()
        {
            OtherMachine host = HostAndClient();
            foreach (string register in new[] { nameof(VehicleStation.RegisterLights), nameof(VehicleStation.RegisterTruck) })
            {
                host.Run(typeof(VehicleStation), register);
                typeof(VehicleStation).GetMethod(register).Invoke(null, null);
            }
            host.Run(typeof(VehicleStation), nameof(VehicleStation.SpawnParts));
            RunUntil(host, () => VehicleStation.DescribeLights() != null && VehicleStation.DescribeTruck() != null);
            return host;
        }

        /// <summary>
        /// Host frames, one at a time, each followed by client frames long enough for what it sent
        /// to arrive, until the condition holds on the client.
        /// </summary>
        private static int HostFramesUntil(OtherMachine host, Func<bool> condition)
        {
            for (int frames = 1; frames <= 120; frames++)
            {
                host.Run(nameof(NetStation.Frame));
                for (int i = 0; i < 20 && !condition(); i++)
                {
                    Thread.Sleep(1);
                    UnityPlayer.Frame();
                }
                if (condition())
                {
                    return frames;
                }
            }
            return int.MaxValue;
        }

        #endregion

        [Fact]
        public void TheLampsTheHostSwitchesOnShowOnTheClientsCopyOfTheVehiclesLights()
        {
            OtherMachine host = PartsOnBothStations();
            Assert.False(UnityEngine.Object.FindObjectOfType<VehicleLightsSync>().hasAuthority);

            host.Run(typeof(VehicleStation), nameof(VehicleStation.SwitchBrakes));

            RunUntil(host, () => VehicleStation.DescribeLights() == "off on on");
            Assert.Equal("off on on", host.Run(typeof(VehicleStation), nameof(VehicleStation.DescribeLights)));
        }

        [Fact]
        public void TheClientsCopyOfTheTruckShowsTheDoorAndWheelTheHostMovedWithItsDoorAnimatorSwitchedOff()
        {
            OtherMachine host = PartsOnBothStations();

            host.Run(typeof(VehicleStation), nameof(VehicleStation.OpenDoorAndTurnWheel));

            string hostTruck = (string)host.Run(typeof(VehicleStation), nameof(VehicleStation.DescribeTruck));
            Assert.EndsWith("True", hostTruck);
            RunUntil(host, () => VehicleStation.DescribeTruck() == hostTruck.Replace("True", "False"));
            // The wheels' sync only handed them to the transform sync.
            Assert.Null(UnityEngine.Object.FindObjectOfType<VehicleWheelSync>());
        }

        #region Rules

        [Fact]
        public void TheHostSendsItsLampsAtTheSyncsRateNotEveryFrame()
        {
            OtherMachine host = PartsOnBothStations();
            host.Run(typeof(VehicleStation), nameof(VehicleStation.SwitchBrakes));
            Assert.NotEqual(int.MaxValue, HostFramesUntil(host, () => VehicleStation.DescribeLights() == "off on on"));

            // Just after a send: the next one follows 1/10 s later, six frames of 1/60 s.
            host.Run(typeof(VehicleStation), nameof(VehicleStation.SwitchBrakes));

            Assert.InRange(HostFramesUntil(host, () => VehicleStation.DescribeLights() == "off off off"), 5, 8);
        }

        #endregion
    }
}
