using System;
using System.Collections.Generic;
using System.Reflection;
using Rewired;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Input;
using VehicleDynamics.Sensor;
using VehiclePhysics;
using Xunit;
using Zenject;
using static Simulator.Tests.GuiServiceTests;

namespace Simulator.Tests
{
    /// <summary>
    /// Driving controls (J10), vehicle systems (J11) and output (J12): the cabin's signals through
    /// the Babel driver into Rewired and the vehicle, the fuel, the wipers, the force feedback and
    /// the motion platform.
    /// </summary>
    [Collection("Unity")]
    public class VehicleSystemsTests
    {
        #region Set-up

        private const string PlayerName = "Default";

        /// <summary>
        /// The elements the truck cabin's controller sets on the Rewired controller tagged "Babel".
        /// </summary>
        private static readonly string[] BabelAxes = { "Brake", "TrailerBrake", "Throttle", "Clutch", "Wheel" };
        private static readonly string[] BabelButtons =
        {
            "LeftBlinker", "RightBlinker", "DPadDown", "DPadUp", "DPadRight", "DPadLeft", "DPadCenter", "Claxon",
            "PositionLights", "BeamLights", "FullBeamLights", "Escape", "FrontFogLights", "BackFogLights",
            "Wiper1", "Wiper2", "Wiper3", "Water", "Key1", "Key2", "Warning", "HandBrake", "Belt", "MainDoor",
            "SecondaryDoors", "DifferentialLock", "ABS", "ASR", "Retarder0", "Retarder1", "Retarder2", "Retarder3",
            "Retarder4", "Retarder5", "FullGearUp", "FullGearDown", "MidGearUp", "MidGearDown", "SecuencialGearN",
            "AutomaticModeUp", "AutomaticModeDown", "MultifunctionLeverBack", "MultifunctionLeverFront",
            "MultifunctionLeverUp", "MultifunctionLeverButton", "MultifunctionLeverRotUp", "MultifunctionLeverRotDown",
            "MultifunctionLeverRotButton", "SplitterUp", "SplitterDown", "GearR1", "GearN", "Gear1", "Gear2", "Gear3",
            "Gear4", "Gear5", "Gear6", "Gear7", "Gear8"
        };

        /// <summary>
        /// The input manager's data as the editor would hold it: the action table, the player, the
        /// cabin's custom controller and its map (elements to actions).
        /// </summary>
        private static void SetUpInputManager(params (string element, int action)[] elementMaps)
        {
            ReInput.mapping.AddActions(typeof(RewiredActions), RewiredActions.Vehicle_Brake, RewiredActions.Vehicle_Throttle,
                RewiredActions.Vehicle_Clutch, RewiredActions.Vehicle_Wheel, RewiredActions.Vehicle_Handbrake);
            Player player = ReInput.players.AddPlayer(PlayerName);
            CustomController babel = ReInput.controllers.CreateCustomController("Babel", BabelAxes, BabelButtons);
            ControllerMap map = player.controllers.maps.AddMap(babel, "Default", "Default");
            foreach (var elementMap in elementMaps)
            {
                map.AddElementMap(elementMap.element, elementMap.action);
            }
        }

        /// <summary>
        /// The cabin's signals at rest (the driver keeps them between tests).
        /// </summary>
        private static void ReleaseCabin()
        {
            foreach (BabelSignal signal in BabelSignal.GetAllSignals())
            {
                BabelInput.SetButtonValue(signal, 0f);
            }
            BabelInput.SetButtonValue(BabelSignal.Wheel, 0.5f);
        }

        /// <summary>
        /// The input service and the truck cabin's controller, bound and started as the global
        /// services are.
        /// </summary>
        private static DiContainer InstallInput(params (string element, int action)[] elementMaps)
        {
            UnityPlayer.Reset();
            Application.dataPath = DataPath();
            ReleaseCabin();
            SetUpInputManager(elementMaps);
            var container = new DiContainer();
            container.Bind<string>().WithId("InputPlayerName").FromInstance(PlayerName);
            container.Bind<IInputService>().To<RewiredInputSystem>().FromNewComponentOnNewGameObject().AsSingle();
            container.Bind(typeof(IInitializable), typeof(IDisposable)).To<ObrirexTruckBabelControllerForRewired>().AsSingle();
            container.Resolve<IInputService>().GlobalInitialization();
            foreach (IInitializable initializable in container.ResolveAll<IInitializable>())
            {
                initializable.Initialize();
            }
            return container;
        }

        /// <summary>
        /// A motor vehicle: its root (user vehicle, dynamics and what the test adds) and its physics
        /// piece (rigidbody, vehicle physics, two wheels resting on their suspension).
        /// </summary>
        private static BaseUserVehicle BuildVehicle(Action<GameObject> addToRoot)
        {
            var root = new GameObject("Truck");
            root.AddComponent<BaseUserVehicle>();
            root.AddComponent<MotorVehicle>();
            addToRoot(root);
            var physics = new GameObject("Physics");
            physics.transform.SetParent(root.transform, false);
            physics.AddComponent<Rigidbody>();
            for (int i = 0; i < 2; i++)
            {
                new GameObject("Wheel" + i).AddComponent<VPWheelCollider>().transform.SetParent(physics.transform, false);
            }
            var vehiclePhysics = physics.AddComponent<VPVehicleController>();
            foreach (VehicleBase.WheelState wheel in vehiclePhysics.wheelState)
            {
                wheel.grounded = true;
                wheel.suspensionCompression = 0.5f;
            }
            return root.GetComponent<BaseUserVehicle>();
        }

        /// <summary>
        /// Frames run until the vehicle is ready, its pieces handed the vehicle.
        /// </summary>
        private static void MakeReady(BaseUserVehicle vehicle)
        {
            bool ready = false;
            vehicle.Initialize(() => ready = true);
            for (int frame = 0; frame < 5 && !ready; frame++)
            {
                UnityPlayer.Frame();
            }
            Assert.True(ready);
        }

        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                UnityPlayer.Frame();
            }
        }

        private static void SetField(object target, string name, object value)
        {
            Type type = target.GetType();
            FieldInfo field = null;
            for (; field == null && type != null; type = type.BaseType)
            {
                field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            field.SetValue(target, value);
        }

        private static T GetField<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        #endregion

        #region Driving controls (J10)

        [Fact]
        public void ACabinSignalReachesItsRewiredActionAndTheInputModuleWritesItToTheVehicle()
        {
            DiContainer container = InstallInput(("Brake", RewiredActions.Vehicle_Brake), ("Wheel", RewiredActions.Vehicle_Wheel));
            var input = container.Resolve<IInputService>();
            EveryInputController controls = null;
            BaseUserVehicle truck = BuildVehicle(root =>
            {
                controls = root.AddComponent<EveryInputController>();
                foreach (BaseInputModule module in ReflectionUtils.GetAllFields<BaseInputModule>(controls))
                {
                    module.enabled = module == controls.brakesInput || module == controls.steeringWheelInput;
                }
                container.InjectGameObject(root);
            });
            MakeReady(truck);
            Assert.True(controls.enabled);

            BabelInput.SetButtonValue(BabelSignal.Brake, 0.6f);
            BabelInput.SetButtonValue(BabelSignal.Wheel, 0.75f);
            Frames(3);

            Assert.Equal(0.6f, input.GetAxis(RewiredActions.Vehicle_Brake), 3);
            Assert.Equal(0.5f, input.GetAxis(RewiredActions.Vehicle_Wheel), 3);
            VehicleBase vehicle = truck.Dynamics.VehicleBase;
            Assert.Equal(6000, vehicle.data.Get(Channel.Input, 2));
            Assert.Equal(5000, vehicle.data.Get(Channel.Input, 0));
        }

        #endregion

        #region Vehicle systems (J11)

        /// <summary>
        /// The engine, which the dynamics package's vehicle provides: only the fuel ratio it is
        /// given is kept.
        /// </summary>
        private class EngineDouble : MonoBehaviour, IEngine
        {
            public float fuelRatio = -1f;
            public void SetFuelRatio(float ratio) { fuelRatio = ratio; }
            public void BlockFuelFlow(bool isBlocked) { }
            public void SetVehiclePhysics(VehicleBase vehiclebase) { }
            public void Initialize() { }
            public void Deinitialize() { }
            public float Rpm() { return 0f; }
            public float IdleRpm { get { return 0f; } }
            public float MinRpm { get { return 0f; } }
            public float MaxRpm { get { return 0f; } }
            public float Torque() { return 0f; }
            public bool IsStalled() { return false; }
            public bool IsWorking() { return true; }
        }

        private static FuelTank BuildFuelTank(out VehicleBase vehicle, out EngineDouble engine, float litres)
        {
            UnityPlayer.Reset();
            var fuel = ScriptableObject.CreateInstance<Fuel>();
            SetField(fuel, "density", 0.8f);
            SetField(fuel, "airFuelRatio", 1f);
            SetField(fuel, "co2", 2.5f);
            FuelTank tank = null;
            EngineDouble engineDouble = null;
            BaseUserVehicle truck = BuildVehicle(root =>
            {
                engineDouble = root.AddComponent<EngineDouble>();
                tank = root.AddComponent<FuelTank>();
                SetField(tank, "fuel", fuel);
                SetField(tank, "capacity", 100f);
                tank.SetFillRate(litres / 100f);
            });
            MakeReady(truck);
            vehicle = truck.Dynamics.VehicleBase;
            engine = engineDouble;
            return tank;
        }

        [Fact]
        public void FuelIsConsumedAtTheEnginesRateOverTimeAndItsCo2Accumulates()
        {
            FuelTank tank = BuildFuelTank(out VehicleBase vehicle, out EngineDouble engine, 50f);
            // The engine burns 36 g/s (10 g/s once corrected), the key is in contact, 20 m/s.
            vehicle.data.Set(Channel.Vehicle, 9, 36000);
            vehicle.data.Set(Channel.Vehicle, 0, 20000);
            vehicle.data.Set(Channel.Input, 9, 0);
            float start = Time.fixedTime;

            Frames(60);

            float seconds = Time.fixedTime - start;
            float litres = 10f * seconds / 800f;
            Assert.Equal(litres, tank.AccumulatedConsumption, 4);
            Assert.Equal(50f - litres, tank.Quantity, 3);
            Assert.Equal(litres * 2.5f, tank.AccumulateEmissionsCo2InKg, 4);
            Assert.Equal(45f, tank.ConsumptionInLitersPerHour, 3);
            Assert.True(tank.SufficientSpeed);
            Assert.Equal(1f, engine.fuelRatio);
        }

        [Fact]
        public void AnEmptyTankCutsTheEnginesFuelAndStaysEmpty()
        {
            FuelTank tank = BuildFuelTank(out VehicleBase vehicle, out EngineDouble engine, 0.001f);
            vehicle.data.Set(Channel.Vehicle, 9, 360000);

            Frames(30);

            Assert.True(tank.IsEmpty());
            Assert.Equal(0f, tank.Quantity);
            Assert.Equal(0f, engine.fuelRatio);
        }

        [Fact]
        public void TheWipersRunAtTheSpeedOfTheFastestWiperSwitchOfTheCabin()
        {
            DiContainer container = InstallInput(("Wiper1", RewiredActions.Vehicle_WiperSlow), ("Wiper3", RewiredActions.Vehicle_WiperFast));
            BaseUserVehicle truck = BuildVehicle(root =>
            {
                root.AddComponent<WiperDescriptor>();
                root.AddComponent<Animator>();
            });
            MakeReady(truck);
            container.Bind<IVehicleService>().FromInstance(Fake<IVehicleService>.With(
                ("get_IsServiceReady", a => true), ("get_MainVehicle", a => truck)));
            var wipers = new GameObject("Wipers").AddComponent<VehicleWiperManager>();
            container.Inject(wipers);
            wipers.Initialize();
            Animator animator = truck.GetComponentInVehicle<Animator>();

            BabelInput.SetButtonValue(BabelSignal.Wiper1, 1f);
            Frames(2);
            Assert.Equal(1, wipers.GetWiperStatus());
            Assert.True(animator.GetBool("Animate"));
            Assert.Equal(wipers.slowVelocity, animator.speed);

            BabelInput.SetButtonValue(BabelSignal.Wiper3, 1f);
            Frames(2);
            Assert.Equal(3, wipers.GetWiperStatus());
            Assert.Equal(wipers.fastVelocity, animator.speed);

            BabelInput.SetButtonValue(BabelSignal.Wiper1, 0f);
            BabelInput.SetButtonValue(BabelSignal.Wiper3, 0f);
            Frames(2);
            Assert.Equal(0, wipers.GetWiperStatus());
            Assert.False(animator.GetBool("Animate"));
        }

        #endregion

        #region Output (J12)

        /// <summary>
        /// Accelerates the vehicle's rigidbody at a constant rate, every physics step.
        /// </summary>
        private class Thrust : MonoBehaviour
        {
            public Vector3 acceleration;

            private void FixedUpdate()
            {
                GetComponentInChildren<Rigidbody>().velocity += acceleration * Time.fixedDeltaTime;
            }
        }

        [Fact]
        public void TheSteeringTorqueReachesTheWheelsForceFeedbackAndTheAccelerationThePlatformsAxes()
        {
            UnityPlayer.Reset();
            Application.dataPath = DataPath();
            var container = new DiContainer();
            container.Bind<ICoroutineService>().To<CoroutineService>().FromNewComponentOnNewGameObject().AsSingle();
            container.Bind<IPlatformService>().To<PlatformService>().AsSingle();
            container.Bind<IForceFeedbackService>().To<ForceFeedbackService>().FromNewComponentOnNewGameObject().AsSingle();
            container.Bind<IOutputService>().To<OutputService>().FromNewComponentOnNewGameObject().AsSingle();
            var output = container.Resolve<IOutputService>();
            int ready = 0;
            output.OnServiceReady += service => ready++;
            output.GlobalInitialization();
            Frames(5);
            Assert.True(output.IsServiceReady);
            Assert.Equal(1, ready);

            Thrust thrust = null;
            BaseUserVehicle truck = BuildVehicle(root =>
            {
                root.AddComponent<SensorController>();
                root.AddComponent<VehicleDynamics.Breakdown.BaseBreakdownController>();
                thrust = root.AddComponent<Thrust>();
            });
            MakeReady(truck);
            container.Bind<IVehicleService>().FromInstance(Fake<IVehicleService>.With(
                ("get_IsServiceReady", a => true), ("get_MainVehicle", a => truck),
                ("SubscribeVehicleReady", a => { ((Action)a[0])(); return null; })));
            container.Bind<IOrchestrator>().FromInstance(Fake<IOrchestrator>.With());
            var connection = new GameObject("Feedback").AddComponent<ForcefeedbackHardwareConnection>();
            container.InjectGameObject(connection.gameObject);
            Assert.Equal(1f, SMKBabel.getValue_SMKBabel("FFB_setActive"));

            // A quarter of a g to the right, steadily: the front tyres pull the wheel back with a
            // quarter of the torque that one g would give; the platform leans towards it (its
            // lateral axis from 0.5 towards 1 as the smoothed acceleration nears its maximum).
            thrust.acceleration = new Vector3(9.81f / 4f, 0f, 0f);
            Frames(90);

            Assert.Equal(0.25f, SMKBabel.getValue_SMKBabel("FFB_vehicleSpeed"), 3);
            var sensors = truck.Dynamics.GetInteriorComponent<ISensorController>();
            Assert.InRange(sensors.AccelerationNormalized.x, 0.45f, 0.55f);
            Assert.Equal((sensors.AccelerationNormalized.x + 1f) / 2f, SMK3DOFHandler.GetAxisPosition3DOF(3, 0), 3);
            Assert.Equal(0.5f, SMK3DOFHandler.GetAxisPosition3DOF(2, 0), 3);
        }

        #endregion

        private static string DataPath()
        {
            var dir = new System.IO.DirectoryInfo(AppContext.BaseDirectory);
            while (!System.IO.File.Exists(System.IO.Path.Combine(dir.FullName, "Simulator.sln")))
            {
                dir = dir.Parent;
            }
            return System.IO.Path.Combine(dir.FullName, "data");
        }
    }
}
