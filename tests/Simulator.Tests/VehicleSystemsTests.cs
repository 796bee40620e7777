using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDatabase;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using VehiclePhysics;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// Driving controls, vehicle systems and output: the cabin's signals through
    /// the Babel driver into Rewired and the vehicle, the fuel, the wipers, the force feedback and
    /// the motion platform.
    /// </summary>
    [Collection("Unity")]
    public class VehicleSystemsTests
    {
        #region Set-up

        /// <summary>
        /// The cabin's signals at rest (the driver keeps them between tests).
        /// </summary>
        internal static void ReleaseCabin()
        {
            foreach (BabelSignal signal in BabelSignal.GetAllSignals())
            {
                BabelInput.SetButtonValue(signal, 0f);
            }
            BabelInput.SetButtonValue(BabelSignal.Wheel, 0.5f);
        }

        internal static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                UnityPlayer.Frame();
            }
        }

        #endregion

        #region Driving controls

        [Fact]
        public void ACabinSignalReachesItsRewiredActionAndTheInputModuleWritesItToTheVehicle()
        {
            // The truck of the simulation after the boot, its input modules its prefab's.
            DiContainer scene = BootedSimulation.Start();
            var input = scene.Resolve<IInputService>();
            VehicleBase vehicle = scene.Resolve<IVehicleService>().MainVehicle.Dynamics.VehicleBase;

            BabelInput.SetButtonValue(BabelSignal.Brake, 0.6f);
            BabelInput.SetButtonValue(BabelSignal.Wheel, 0.75f);
            try
            {
                Frames(3);

                Assert.Equal(0.6f, input.GetAxis(RewiredActions.Vehicle_Brake), 3);
                Assert.Equal(0.5f, input.GetAxis(RewiredActions.Vehicle_Wheel), 3);
                Assert.Equal(6000, vehicle.data.Get(Channel.Input, 2));
                Assert.Equal(5000, vehicle.data.Get(Channel.Input, 0));
            }
            finally
            {
                ReleaseCabin();
            }
        }

        [Fact]
        public void TheRidersLeanSteersTheBikeLessTheFasterItGoesAndTheModelsHandlebarAndRiderFollow()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot, MenuKey.Yamaha_YBR_125);
            var bike = (BaseUserVehicle)BootedSimulation.Load(boot).Resolve<IVehicleService>().MainVehicle;
            VehicleBase vehicle = bike.Dynamics.VehicleBase;
            var lean = bike.GetComponentInVehicle<MotorcycleLeanWorkarround>();
            Transform handlebar = bike.GetComponentInVehicle<HandlebarDescriptor>().handlebar;
            Transform rider = bike.GetComponentInVehicle<BodyLeanDescriptor>().body;

            OnGUIControllerForRewired.Instance.SetAction(Action(RewiredActions.Motorcycle_Lean), 0.5f);
            Frames(3);
            Assert.Equal(0.5f, lean.LeanInput, 3);
            Assert.Equal(5000, vehicle.data.Get(Channel.Input, 0));
            Assert.Equal(15f, handlebar.localEulerAngles.y, 2);
            Assert.Equal(350f, rider.localEulerAngles.z, 2);

            vehicle.speed = lean.maxSpeed / 2f;
            Frames(2);
            Assert.Equal(0.5f, lean.SpeedNorm, 3);
            Assert.Equal(2500, vehicle.data.Get(Channel.Input, 0));
        }

        [Fact]
        public void TheGearLeversAxisPicksOneGearButtonAndTheGearInputEngagesThatGear()
        {
            DiContainer scene = BootedSimulation.Start();
            var input = scene.Resolve<IInputService>();
            VehicleBase vehicle = scene.Resolve<IVehicleService>().MainVehicle.Dynamics.VehicleBase;

            try
            {
                // The lever between second and third, nearer second.
                BabelInput.SetButtonValue(BabelSignal.Gear, 2.4f);
                Frames(2);
                Assert.True(input.GetButton(RewiredActions.Gearbox_Gear2));
                Assert.False(input.GetButton(RewiredActions.Gearbox_Gear3));
                Assert.False(input.GetButton(RewiredActions.Gearbox_GearN));
                Assert.Equal(2, vehicle.data.Get(Channel.Input, 5));

                BabelInput.SetButtonValue(BabelSignal.Gear, -1f);
                Frames(2);
                Assert.Equal(-1, vehicle.data.Get(Channel.Input, 5));

                // Out of the lever's range no gear button is pressed: the gear stays.
                BabelInput.SetButtonValue(BabelSignal.Gear, 12f);
                Frames(2);
                Assert.False(input.GetButton(RewiredActions.Gearbox_GearR1));
                Assert.Equal(-1, vehicle.data.Get(Channel.Input, 5));
            }
            finally
            {
                ReleaseCabin();
            }
        }

        /// <summary>
        /// The boot's map service over the input manager's data, whose one layout is "Default": a
        /// layout the data lacks leaves none of its maps active, "Default" all of them; its map
        /// switched off within it silences the cabin.
        /// </summary>
        [Fact]
        public void SwitchingTheLayoutLeavesOnlyItsMapsActiveAndAMapCanBeSwitchedOffWithinIt()
        {
            DiContainer boot = BootTests.Boot();
            var input = boot.Resolve<IInputService>();
            var maps = boot.Resolve<IInputMapService>();
            BabelInput.SetButtonValue(BabelSignal.Brake, 0.7f);
            try
            {
                maps.SetLayoutEnabled("Motorcycle");
                Frames(1);
                Assert.True(maps.IsLayoutEnabled("Motorcycle"));
                Assert.Equal(0f, input.GetAxis(RewiredActions.Vehicle_Brake));

                maps.SetLayoutEnabled("Default");
                Frames(1);
                Assert.Equal(0.7f, input.GetAxis(RewiredActions.Vehicle_Brake), 3);

                maps.SetMapEnabled("Default", false);
                Frames(1);
                Assert.False(maps.IsMapEnabled("Default"));
                Assert.Equal(0f, input.GetAxis(RewiredActions.Vehicle_Brake));
                Assert.Equal(new[] { "Default" }, maps.GetAllLayouts());
            }
            finally
            {
                ReleaseCabin();
            }
        }

        internal static string ActionName(int id)
        {
            foreach (InputAction action in ReInput.mapping.Actions)
            {
                if (action.id == id) return action.name;
            }
            return null;
        }

        internal static InputAction Action(int id)
        {
            foreach (InputAction action in ReInput.mapping.Actions)
            {
                if (action.id == id) return action;
            }
            return null;
        }

        /// <summary>
        /// The boot scene holds the on-screen controls' panel, hidden; behind the checks, in a
        /// practice, its button (126) shows it: in its set mode the Horn toggle (the buttons found by
        /// the search) holds the horn and the Throttle slider, clicked at 0.5, sets the throttle, both
        /// reaching the truck; the next practice still shows the one panel.
        /// </summary>
        [Fact]
        public void TheBootScenesInputPanelShowsOnItsButtonInAPracticeAndItsSetModeDrivesTheVehicle()
        {
            DiContainer boot = BootedSimulation.Boot();
            var gui = boot.Resolve<IGUIService>();
            BootedSimulation.BehindTheLicence(boot);
            BootedSimulation.RegisterScenes(boot);
            Frames(1);
            Assert.Equal(Rect.zero, GUI.DrawnRect("Use Set Mode"));
            VehicleBase vehicle = Practice(gui).Resolve<IVehicleService>().MainVehicle.Dynamics.VehicleBase;
            OnGUIControllerForRewired.Instance.SetAction(Action(RewiredActions.Debug_InputDebug), true);
            Frames(2);

            PerformanceDebuggerTests.Click("Use Set Mode");
            // The buttons' search (the empty field drawn last) narrowed to the horn, then the axes' to
            // the throttle, whose slider, below its label, is clicked three quarters along: 0.5.
            PerformanceDebuggerTests.Click("");
            Input.TypeText("Horn");
            Frames(2);
            PerformanceDebuggerTests.Click("Horn");
            Rect axisSearch = GUI.DrawnRect("");
            PerformanceDebuggerTests.Click("");
            Input.TypeText("Throttle");
            Frames(2);
            Vector2 half = new Vector2(axisSearch.x + 0.75f * axisSearch.width, axisSearch.center.y + 48f);
            PerformanceDebuggerTests.Drag(half, half);
            Frames(2);
            Assert.True(boot.Resolve<IInputService>().GetButton(RewiredActions.Vehicle_Horn));
            Assert.Contains(AkSoundEngine.Playing.Values, p => p.EventId == AkSoundEngine.GetIDFromString("Horn_On"));
            Assert.Equal(5000, vehicle.data.Get(Channel.Input, 1));

            TraineeFlowTests.Click(((Component)gui.CurrentScreen).transform.Find("EndExercise").gameObject);
            UnityPlayer.Run(3);
            Practice(gui);
            Assert.Single(Object.FindObjectsOfType<InputRuntimeDebug>());
            Assert.NotEqual(Rect.zero, GUI.DrawnRect("Use Set Mode"));
        }

        /// <summary>The practice screen accepted as it opens and the student's number typed: the practice's scene.</summary>
        internal static DiContainer Practice(IGUIService gui)
        {
            TraineeFlowTests.Click(TraineeFlowTests.Practice(gui).AcceptButton.gameObject);
            TraineeFlowTests.TypeOnTheIdForm("52998224725");
            DiContainer scene = BootedSimulation.AwaitLoad();
            Assert.True(BootedSimulation.Loaded);
            return scene;
        }

        /// <summary>
        /// The on-screen controls' source that the start joins to the (filtered) input service.
        /// </summary>
        [Fact]
        public void AnOnScreenButtonIsPressedForOneUpdateWhileAnOnScreenAxisKeepsItsValue()
        {
            IInputService input = BootTests.Boot().Resolve<IInputService>();
            var onScreen = OnGUIControllerForRewired.Instance;

            onScreen.SetAction(Action(RewiredActions.Vehicle_Horn), true);
            onScreen.SetAction(Action(RewiredActions.Vehicle_Throttle), 0.4f);
            Frames(1);
            Assert.True(input.GetButtonDown(RewiredActions.Vehicle_Horn));
            Assert.Equal(0.4f, input.GetAxis(RewiredActions.Vehicle_Throttle), 3);

            Frames(1);
            Assert.True(input.GetButtonUp(RewiredActions.Vehicle_Horn));
            Assert.Equal(0.4f, input.GetAxis(RewiredActions.Vehicle_Throttle), 3);
        }

        [Fact]
        public void SubscribingToAnActionTheInputManagerDoesNotHaveFails()
        {
            var input = BootTests.Boot().Resolve<IInputService>();

            Assert.Throws<TellaDor.Exceptions.InputActionException>(() => input.SubscribeButtonPressed(data => { }, 9999));
        }

        #endregion

        #region Vehicle systems

        /// <summary>
        /// The rigid truck of the simulation after the boot with the given litres in its tank.
        /// </summary>
        private static FuelTank CatalogueFuelTank(out VehicleBase vehicle, out Engine engine, float litres)
        {
            SimulatedRigidTruck(out BaseUserVehicle truck);
            vehicle = truck.Dynamics.VehicleBase;
            engine = truck.GetComponentInVehicle<Engine>();
            var tank = truck.GetComponentInVehicle<FuelTank>();
            tank.SetFillRate(litres / tank.Capacity);
            return tank;
        }

        [Fact]
        public void FuelIsConsumedAtTheEnginesRateOverTimeAndItsCo2Accumulates()
        {
            FuelTank tank = CatalogueFuelTank(out VehicleBase vehicle, out Engine engine, 50f);
            // The diesel (0.832 kg/l, air/fuel 14.5, 2.64 kg CO2/l): the engine's 434.304 g/s are
            // 8.32 g/s once corrected, 0.01 l/s; 20 m/s.
            vehicle.data.Set(Channel.Vehicle, 9, 434304);
            vehicle.data.Set(Channel.Vehicle, 0, 20000);
            Frames(1);
            float start = Time.fixedTime, before = tank.AccumulatedConsumption;

            Frames(60);

            float litres = 0.01f * (Time.fixedTime - start);
            Assert.Equal(litres, tank.AccumulatedConsumption - before, 4);
            Assert.Equal(50f - tank.AccumulatedConsumption, tank.Quantity, 3);
            Assert.Equal(tank.AccumulatedConsumption * 2.64f, tank.AccumulateEmissionsCo2InKg, 4);
            Assert.Equal(36f, tank.ConsumptionInLitersPerHour, 3);
            Assert.True(tank.SufficientSpeed);
            vehicle.data.Set(Channel.Vehicle, 3, 1);
            Assert.True(engine.IsWorking());
        }

        [Fact]
        public void AnEmptyTankCutsTheEnginesFuelAndStaysEmpty()
        {
            FuelTank tank = CatalogueFuelTank(out VehicleBase vehicle, out Engine engine, 0.001f);
            vehicle.data.Set(Channel.Vehicle, 9, 3600000);
            // The cabin's key in contact.
            BabelInput.SetButtonValue(BabelSignal.Key1, 1f);
            try
            {
                Frames(30);

                Assert.True(tank.IsEmpty());
                Assert.Equal(0f, tank.Quantity);
                vehicle.data.Set(Channel.Vehicle, 3, 1);
                Assert.False(engine.IsWorking());
                Assert.True(engine.IsStalled());
            }
            finally
            {
                ReleaseCabin();
            }
        }

        /// <summary>
        /// The simulation after the boot with the catalogue's rigid truck (the cabin's controls are
        /// the start's): the user vehicle's scene objects come from the scene's installers.
        /// </summary>
        private static DiContainer SimulatedRigidTruck(out BaseUserVehicle truck)
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot, MenuKey.Rigid_Truck);
            DiContainer scene = BootedSimulation.Load(boot);
            Assert.True(BootedSimulation.Loaded);
            truck = (BaseUserVehicle)scene.Resolve<IVehicleService>().MainVehicle;
            return scene;
        }

        [Fact]
        public void TheWipersRunAtTheSpeedOfTheFastestWiperSwitchOfTheCabin()
        {
            var wipers = (VehicleWiperManager)SimulatedRigidTruck(out BaseUserVehicle truck).Resolve<IVehicleWiperManager>();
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

        /// <summary>
        /// The truck driven from the cabin as the trainee's product binds its input: its switches
        /// read as they are put (the key from rest to contact to start, the side lights, a blinker,
        /// the handbrake pulled and released).
        /// </summary>
        [Fact]
        public void TheCabinsKeyLightSwitchesAndHandbrakeActOnTheTruckAsTheyArePut()
        {
            var lights = (VehicleLightsController)SimulatedRigidTruck(out BaseUserVehicle truck).Resolve<IVehicleLightsController>();
            Assert.True(lights.IsReady);
            VehicleBase vehicle = truck.Dynamics.VehicleBase;
            var descriptor = truck.GetComponentInVehicle<VehicleLightsDescriptor>();
            Light sideLight = descriptor.positionLights[0];
            Light blinker = descriptor.leftBlinkerLights[0];
            Material lamps = descriptor.LightsMaterial.Single();
            var keys = new List<int>();
            try
            {
                foreach (BabelSignal key in new[] { null, BabelSignal.Key1, BabelSignal.Key2 })
                {
                    if (key != null)
                    {
                        BabelInput.SetButtonValue(key, 1f);
                    }
                    Frames(2);
                    keys.Add(vehicle.data.Get(Channel.Input, 9));
                }
                Assert.Equal(new[] { -1, 0, 1 }, keys);

                BabelInput.SetButtonValue(BabelSignal.PositionLights, 1f);
                BabelInput.SetButtonValue(BabelSignal.LeftBlinker, 1f);
                BabelInput.SetButtonValue(BabelSignal.HandBrake, 1f);
                Frames(2);
                Assert.True(sideLight.enabled);
                Assert.Equal(1f, lamps.GetFloat("_Position"));
                Assert.True(blinker.enabled);
                Assert.Equal(10000, vehicle.data.Get(Channel.Input, 3));
                Frames(40);
                Assert.False(blinker.enabled);

                BabelInput.SetButtonValue(BabelSignal.PositionLights, 0f);
                BabelInput.SetButtonValue(BabelSignal.LeftBlinker, 0f);
                BabelInput.SetButtonValue(BabelSignal.HandBrake, 0f);
                Frames(2);
                Assert.False(sideLight.enabled);
                Assert.Equal(0f, lamps.GetFloat("_Position"));
                Assert.False(lights.GetLightStatus(VehicleLightsController.LightID.LeftBlinker));
                Assert.Equal(0, vehicle.data.Get(Channel.Input, 3));
            }
            finally
            {
                ReleaseCabin();
            }
        }

        /// <summary>
        /// The truck with trailer of the trainee's simulation after the boot: the fifth wheel's
        /// button (on screen) opens the fifth wheel, as the bus tells, and its next press couples
        /// the trailer again.
        /// </summary>
        [Fact]
        public void TheFifthWheelButtonUncouplesTheTrailerAndCouplesItAgain()
        {
            DiContainer scene = BootedSimulation.Start();
            IFifthWheel fifthWheel = scene.Resolve<IVehicleService>().MainVehicle.Dynamics.GetInteriorComponent<IFifthWheel>();
            IDataBusService bus = scene.Resolve<IDataBusService>();
            var coupled = new List<bool>();
            for (int press = 0; press < 2; press++)
            {
                OnGUIControllerForRewired.Instance.SetAction(Action(RewiredActions.Trailer_FifthWheel), true);
                Frames(2);
                Assert.Equal(fifthWheel.IsCoupled, bus.Read<bool>(DataBusKey.FifthWheel));
                coupled.Add(fifthWheel.IsCoupled);
            }
            Assert.Equal(new[] { false, true }, coupled);
        }

        [Fact]
        public void TheSaltIsThrownWhileTheSpreaderIsOnAsThickAsItsSpreadRate()
        {
            // The snow plough's exercise in the simulation after the boot (its perception reads the
            // scene's traffic).
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot, MenuKey.Snow_Plough);
            var plough = (BaseUserVehicle)BootedSimulation.Load(boot).Resolve<IVehicleService>().MainVehicle;
            ParticleSystem particles = plough.GetComponentInVehicle<SaltSpreaderHandler>().GetComponentInChildren<ParticleSystem>();
            // The cabin's salt switch stays where it is put.
            CustomController onScreen = ReInput.players.GetPlayer(InputManagerData.PlayerName).controllers.GetControllerWithTag<CustomController>("OnGUI");

            OnGUIControllerForRewired.Instance.SetAction(Action(RewiredActions.SnowPlow_Salt_Spreader_Level), 0.4f);
            onScreen.SetButtonValue(ActionName(RewiredActions.SnowPlow_Salt_Control), true);
            Frames(3);
            Assert.True(particles.isPlaying);
            Assert.Equal(0.4f, particles.main.startColor.color.a, 3);

            OnGUIControllerForRewired.Instance.SetAction(Action(RewiredActions.SnowPlow_Salt_Spreader_Level), 0.9f);
            Frames(2);
            Assert.Equal(0.9f, particles.main.startColor.color.a, 3);

            onScreen.SetButtonValue(ActionName(RewiredActions.SnowPlow_Salt_Control), false);
            Frames(2);
            Assert.False(particles.isPlaying);
        }

        [Fact]
        public void TheForkRisesWithItsLeverUpToItsLiftLimit()
        {
            // The forklift exercise in the simulation after the boot, spawn point 3 of the scenery's
            // three chosen: the load puts the forklift there, no respawn asked for; the lift lever
            // is an axis of the input manager's data, set on the on-screen source.
            DiContainer boot = BootedSimulation.Boot("ST");
            BootedSimulation.Login(boot, MenuKey.Toyota_8FG, "3");
            DiContainer scene = BootedSimulation.Load(boot, scenery =>
            {
                BootedSimulation.Objects(scenery);
                VehicleTests.AddSpawnZone(2, new Vector3(-100f, 0f, 0f));
                VehicleTests.AddSpawnZone(3, new Vector3(100f, 0f, 50f));
            });
            var forklift = (BaseUserVehicle)scene.Resolve<IVehicleService>().MainVehicle;
            Assert.Equal(new Vector3(100f, 0f, 50f), forklift.transform.position);
            var fork = forklift.GetComponentInVehicle<RetractableFork>();

            OnGUIControllerForRewired.Instance.SetAction(Action(RewiredActions.Forklift_Forklift), 1f);
            Frames(60);
            Assert.InRange(fork.Lift, 0.45f, 0.55f);
            Assert.True(fork.IsLifting);
            Assert.Equal(fork.Lift, fork.GetFork().position.y - forklift.Model3D.transform.position.y, 3);

            Frames(360);
            Assert.InRange(fork.Lift, 2.97f, 3f);
            Assert.False(fork.IsLifting);

            // Moving, the load hits a shelf (its board's contact, as the physics reports it): one damaged load.
            var counted = new List<TellaDor.Services.Infraction.InfractionEventData>();
            scene.Resolve<TellaDor.Services.Infraction.IInfractionService>().SubscribeAnyInfraction(counted.Add);
            forklift.Dynamics.VehicleBase.speed = 1f;
            var shelf = new GameObject("Shelf").AddComponent<MultiTag>();
            shelf.Tags.Add(Tags.Furniture);
            var board = new GameObject("Board").AddComponent<BoxCollider>();
            board.transform.SetParent(shelf.transform, false);
            fork.GetPalletController().SendMessage("OnCollisionEnter", new Collision { collider = board, contacts = new ContactPoint[1] });
            Assert.Equal(1, Assert.Single(counted).Count);

            // The fork touches a pallet twice, and the ground (an object with no parent) while on
            // it, then leaves both: the pallet's later hit on the shelf is one damaged load, and
            // its leaving the shelf no longer stops the fork; the ground's leaving does.
            ForkPalletController forkContacts = fork.GetPalletController();
            int damaged = 0;
            var stops = new List<GameObject>();
            forkContacts.OnDamagedLoad += () => damaged++;
            forkContacts.OnStopMovement += (hit, normal) => stops.Add(hit);
            var pallet = new GameObject("Pallet").AddComponent<BoxCollider>();
            pallet.gameObject.AddComponent<PalletController>();
            var ground = new GameObject("Ground").AddComponent<MultiTag>();
            ground.Tags.Add(Tags.Ground);
            Collision Touch(Collider collider) => new Collision { collider = collider, contacts = new ContactPoint[1] };
            foreach (string contact in new[] { "OnCollisionEnter", "OnCollisionExit", "OnCollisionEnter" })
                forkContacts.SendMessage(contact, Touch(pallet));
            forkContacts.SendMessage("OnCollisionEnter", Touch(ground.gameObject.AddComponent<BoxCollider>()));
            forkContacts.SendMessage("OnCollisionExit", Touch(ground.GetComponent<BoxCollider>()));
            forkContacts.SendMessage("OnCollisionExit", Touch(pallet));
            pallet.SendMessage("OnCollisionEnter", Touch(board));
            pallet.SendMessage("OnCollisionExit", Touch(board));
            Assert.Equal(1, damaged);
            Assert.Equal(new[] { ground.gameObject }, stops);
        }

        /// <summary>
        /// The snow plough's, the forklift's and the motorbike's exercises in the simulation after
        /// the boot: the PI's puncture button, as it comes off the wire, punctures each one's wheel,
        /// the cabin's key at start reaches each one's input; the plough's cabin ABS switch held turns its ABS off, its differential lock switch locks it;
        /// let go, both come back.
        /// </summary>
        [Fact]
        public void APIFailureReachesEachVehicleAndThePloughsAidsFollowItsSwitches()
        {
            foreach (string vehicle in new[] { MenuKey.Snow_Plough, MenuKey.Toyota_8FG, MenuKey.Yamaha_YBR_125 })
            {
                DiContainer boot = BootedSimulation.Boot();
                BootedSimulation.Login(boot, vehicle);
                DiContainer scene = BootedSimulation.Load(boot);
                var user = (BaseUserVehicle)scene.Resolve<IVehicleService>().MainVehicle;
                TelemetryTests.PIButton(scene, RewiredActions.Breakdown_Wheel_Puncture);
                Assert.True(user.BreakdownController.GetBrokendowns().Single(b => b.Id == VehicleDynamics.Breakdown.Id.Puncture).IsBrokenDown, vehicle);
                // The cabin's key turned to start reaches each one's input.
                BabelInput.SetButtonValue(BabelSignal.Key2, 1f);
                Frames(2);
                ReleaseCabin();
                Assert.True(user.Dynamics.VehicleBase.data.Get(Channel.Input, 9) == 1, vehicle);
                if (vehicle != MenuKey.Snow_Plough)
                    continue;
                var aids = user.Dynamics.GetInteriorComponent<IAids>();
                try
                {
                    BabelInput.SetButtonValue(BabelSignal.ABS, 1f);
                    BabelInput.SetButtonValue(BabelSignal.DifferentialLock, 1f);
                    Frames(2);
                    Assert.False(aids.IsAbsActive);
                    Assert.True(aids.IsDifferentialLockActive);
                    ReleaseCabin();
                    Frames(2);
                    Assert.True(aids.IsAbsActive);
                    Assert.False(aids.IsDifferentialLockActive);
                }
                finally
                {
                    ReleaseCabin();
                }
            }
        }

        #endregion

        #region Output

        /// <summary>
        /// The physics' part: accelerates a rigidbody at a constant rate, every physics step.
        /// </summary>
        private class Thrust : MonoBehaviour
        {
            public Rigidbody body;
            public Vector3 acceleration;

            private void FixedUpdate()
            {
                body.velocity += acceleration * Time.fixedDeltaTime;
            }
        }

        /// <summary>
        /// The simulation after the boot with the catalogue's rigid truck: the start's output
        /// service over the platform and force-feedback services, fed the truck's sensors by the
        /// hardware connection the scene's installer places, once the truck is ready and, after its
        /// spawn at the exercise's point, stable: the physics' part, its wheels rest on their
        /// suspension.
        /// </summary>
        private static BaseUserVehicle InstallOutput(out IOutputService output)
        {
            DiContainer scene = SimulatedRigidTruck(out BaseUserVehicle truck);
            output = scene.Resolve<IOutputService>();
            for (int frame = 0; frame < 10 && scene.Resolve<IVehicleService>().IsSpawning; frame++)
            {
                UnityPlayer.Frame();
            }
            foreach (VehicleBase.WheelState wheel in truck.Dynamics.VehicleBase.wheelState)
            {
                wheel.grounded = true;
                wheel.suspensionCompression = 0.5f;
            }
            return truck;
        }

        [Fact]
        public void TheSteeringTorqueReachesTheWheelsForceFeedbackAndTheAccelerationThePlatformsAxes()
        {
            BaseUserVehicle truck = InstallOutput(out IOutputService output);
            var thrust = new GameObject("Physics").AddComponent<Thrust>();
            thrust.body = truck.Physics.GetComponent<Rigidbody>();
            Assert.Equal(1f, SMKBabel.getValue_SMKBabel("FFB_setActive"));

            // A quarter of a g to the truck's right (as its spawn point turned it), steadily: the
            // front tyres pull the wheel back with a quarter of the torque that one g would give;
            // the platform leans towards it (its lateral axis from 0.5 towards 1 as the smoothed
            // acceleration nears its maximum).
            thrust.acceleration = truck.transform.right * (9.81f / 4f);
            Frames(90);

            Assert.True(output.IsServiceReady);
            Assert.Equal(0.25f, SMKBabel.getValue_SMKBabel("FFB_vehicleSpeed"), 3);
            var sensors = truck.Dynamics.GetInteriorComponent<ISensorController>();
            Assert.InRange(sensors.AccelerationNormalized.x, 0.45f, 0.55f);
            Assert.Equal((sensors.AccelerationNormalized.x + 1f) / 2f, SMK3DOFHandler.GetAxisPosition3DOF(3, 0), 3);
            Assert.Equal(0.5f, SMK3DOFHandler.GetAxisPosition3DOF(2, 0), 3);
        }

        [Fact]
        public void ABrokenClutchLocksTheGearboxAndABrokenSteeringTheWheelUntilRepaired()
        {
            BaseUserVehicle truck = InstallOutput(out IOutputService output);
            var breakdowns = truck.BreakdownController;

            breakdowns.Break(VehicleDynamics.Breakdown.Id.ClutchBroken);
            breakdowns.Break(VehicleDynamics.Breakdown.Id.SteeringBroken);
            Assert.Equal(1f, BabelInput.GetRawValue(BabelSignal.GearLock));
            Assert.Equal(1f, SMKBabel.getValue_SMKBabel("FFB_setLock"));

            breakdowns.RepairAll();
            Assert.Equal(0f, BabelInput.GetRawValue(BabelSignal.GearLock));
            Assert.Equal(0f, SMKBabel.getValue_SMKBabel("FFB_setLock"));
        }

        /// <summary>
        /// The physics' part: shakes a vehicle's suspension, its wheels on the ground, each physics
        /// step the compression swinging between 0.3 and 0.7.
        /// </summary>
        private class RoughRoad : MonoBehaviour
        {
            public VehicleBase vehicle;
            private int step;

            private void FixedUpdate()
            {
                step++;
                foreach (VehicleBase.WheelState wheel in vehicle.wheelState)
                {
                    wheel.grounded = true;
                    wheel.suspensionCompression = step % 2 == 0 ? 0.3f : 0.7f;
                }
            }
        }

        [Fact]
        public void ThePlatformRumblesForTheGroundOnARoughRoadAndForTheEngineOtherwise()
        {
            BaseUserVehicle truck = InstallOutput(out IOutputService output);
            VehicleBase vehicle = truck.Dynamics.VehicleBase;
            var road = new GameObject("Physics").AddComponent<RoughRoad>();
            road.vehicle = vehicle;
            road.enabled = false;
            vehicle.data.Set(Channel.Vehicle, 3, 1);
            vehicle.data.Set(Channel.Vehicle, 1, 1250000);

            // The engine at half its rpm (of the truck's 2500) shakes the cabin by half on a smooth
            // road; on a rough one the ground's full shake replaces it.
            Frames(60);
            Assert.Equal(0.5f, SMK3DOFHandler.GetRumbleIntensity3DOF(0), 3);

            road.enabled = true;
            Frames(10);
            Assert.Equal(1f, SMK3DOFHandler.GetRumbleIntensity3DOF(0), 3);
        }

        /// <summary>
        /// The truck's engine rumbling at half its rpm, then stalled by its emptied tank (the key at
        /// contact): the stall shakes the platform at full intensity in place of the engine's
        /// rumble, which is not sent again while the engine is stalled.
        /// </summary>
        [Fact]
        public void AStallShakesThePlatformAtFullIntensityAndStopsTheEnginesRumble()
        {
            BaseUserVehicle truck = InstallOutput(out IOutputService output);
            VehicleBase vehicle = truck.Dynamics.VehicleBase;
            var tank = truck.GetComponentInVehicle<FuelTank>();
            vehicle.data.Set(Channel.Vehicle, 3, 1);
            vehicle.data.Set(Channel.Vehicle, 1, 1250000);
            BabelInput.SetButtonValue(BabelSignal.Key1, 1f);
            try
            {
                Frames(60);
                Assert.Equal(0.5f, SMK3DOFHandler.GetRumbleIntensity3DOF(0), 3);

                tank.SetFillRate(0.001f / tank.Capacity);
                vehicle.data.Set(Channel.Vehicle, 9, 3600000);
                Frames(30);

                Assert.True(truck.GetComponentInVehicle<Engine>().IsStalled());
                Assert.Equal(1f, SMK3DOFHandler.GetRumbleIntensity3DOF(0), 3);
            }
            finally
            {
                ReleaseCabin();
            }
        }

        /// <summary>
        /// The catalogue's motorbike in the simulation after the boot: the scene places the
        /// motorcycle's hardware connection, so its bars take its speed (8 m/s of its 90 km/h) and
        /// the platform its engine's rumble (1500 of the 3000 rpm its sensor counts) until the rider
        /// falls off (the on-screen fall button).
        /// </summary>
        [Fact]
        public void TheMotorbikesBarsFollowItsSpeedAndItsRumbleStopsOnceTheRiderHasFallen()
        {
            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot, MenuKey.Yamaha_YBR_125);
            DiContainer scene = BootedSimulation.Load(boot);
            VehicleBase bike = scene.Resolve<IVehicleService>().MainVehicle.Dynamics.VehicleBase;
            bike.data.Set(Channel.Vehicle, 3, 1);
            bike.data.Set(Channel.Vehicle, 1, 1500000);
            bike.data.Set(Channel.Vehicle, 0, 8000);
            Frames(10);
            Assert.Equal(0.32f, SMKBabel.getValue_SMKBabel("FFB_vehicleSpeed"), 3);
            Assert.Equal(0.5f, SMK3DOFHandler.GetRumbleIntensity3DOF(0), 3);

            OnGUIControllerForRewired.Instance.SetAction(Action(RewiredActions.Motorcycle_FallOff), true);
            Frames(3);

            Assert.True(bike.GetComponentInParent<IUserVehicle>().Dynamics.GetInteriorComponent<IFallOff>().IsFallOff);
            Assert.Equal(0f, SMK3DOFHandler.GetRumbleIntensity3DOF(0));
            Assert.Equal(0.32f, SMKBabel.getValue_SMKBabel("FFB_vehicleSpeed"), 3);
        }

        #endregion
    }
}
