using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleDatabase;
using Xunit;
using Zenject;
using static Simulator.Tests.VehicleSystemsTests;

namespace Simulator.Tests
{
    /// <summary>
    /// The machines' parts (mining and infractions): their levers through the input modules
    /// into the parts, and what the program reads back from them.
    /// </summary>
    [Collection("Unity")]
    public class MachineryTests
    {
        /// <summary>
        /// Each exercise of the trainee's and the mining product (a vehicle kind each): its
        /// vehicle is built and ready in the simulation after the boot, in the scenery the exercise
        /// names (its scene from the bundles), whose load runs through the product's whole scene
        /// order (lights, audio, mirrors among them).
        /// </summary>
        [Theory]
        [InlineData("ST")]
        [InlineData("MQ")]
        public void EachExercisesVehicleIsBuiltAndReadyInTheSimulationAfterTheBoot(string product)
        {
            Application.dataPath = BootScene.FindDataPath();
            foreach (ExerciseTemplate exercise in new ConfigurationFromFile(product).ExerciseTemplatesDB.Values)
            {
                DiContainer boot = BootedSimulation.Boot(product);
                string vehicleType = exercise.Parameters.Single(p => p.key == ExerciseParamKeys.PARAM_VEHICLE_TYPE).value;
                BootedSimulation.Login(boot, vehicleType);
                DiContainer scene = BootedSimulation.Load(boot, scenery: exercise.Parameters.Single(p => p.key == ExerciseParamKeys.PARAM_SCENARIO).value);
                Assert.True(BootedSimulation.Loaded, exercise.Id + ": " + BootTests.ShownPopup(boot)?.message.text);
                var vehicles = scene.Resolve<IVehicleService>();
                Assert.Equal(vehicleType, vehicles.StaticInfo.MenuKey);
                Assert.True(vehicles.MainVehicle.IsReady, exercise.Id);

                // With its engine running, the motor's sound follows the engine's rpm and nothing the
                // scene runs each frame (the bus writers, the audio, the force feedback) fails.
                var exceptions = new List<string>();
                Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(exercise.Id + ": " + message + stack); };
                VehiclePhysics.VehicleBase physics = vehicles.MainVehicle.Dynamics.VehicleBase;
                physics.data.Set(VehiclePhysics.Channel.Vehicle, 3, 1);
                physics.data.Set(VehiclePhysics.Channel.Vehicle, 1, 1800000);
                UnityPlayer.Run(10);
                Assert.Empty(exceptions);
                GameObject motorSound = ((Component)vehicles.MainVehicle).GetComponentInChildren<MotorAudio>(true).gameObject;
                Assert.Equal(1800f, AkSoundEngine.GetRTPCValue(AkSoundEngine.GetIDFromString("Rpm"), motorSound));
                if (vehicleType == MenuKey.Yamaha_YBR_125)
                {
                    // The motorbike's engine revs on past the truck's 2500 rpm, up to its own maximum.
                    physics.data.Set(VehiclePhysics.Channel.Vehicle, 1, 8000000);
                    UnityPlayer.Run(10);
                    Assert.Equal(8000f, AkSoundEngine.GetRTPCValue(AkSoundEngine.GetIDFromString("Rpm"), motorSound));
                }
            }
        }

        /// <summary>
        /// The dumper chosen at the trainee product's practice screen (no mining service there) loads
        /// and drives: the cabin's throttle reaches it, its lever raises its body.
        /// </summary>
        [Fact]
        public void ParkingWithTheDumpersBodyRaisedByItsLeverIsAnInfraction()
        {
            DiContainer boot = BootedSimulation.Boot("ST");
            BootedSimulation.Login(boot, MenuKey.KomatsuHD985);
            DiContainer scene = BootedSimulation.Load(boot);
            var user = (BaseUserVehicle)scene.Resolve<IVehicleService>().MainVehicle;
            var dumper = user.GetComponentInVehicle<Dumper>();
            var counted = new List<InfractionId>();
            scene.Resolve<IInfractionService>().SubscribeAnyInfraction(infraction => counted.Add(infraction.Id));
            var onScreen = OnGUIControllerForRewired.Instance;
            try
            {
                BabelInput.SetButtonValue(BabelSignal.Throttle, 0.5f);
                Frames(3);
                Assert.Equal(5000, user.Dynamics.VehicleBase.data.Get(VehiclePhysics.Channel.Input, 1));
                BabelInput.SetButtonValue(BabelSignal.Throttle, 0f);
                BabelInput.SetButtonValue(BabelSignal.HandBrake, 1f);
                Frames(30);
                Assert.Empty(counted);

                onScreen.SetAction(Action(RewiredActions.Machinery_Dump), 1f);
                Frames(60);
                Assert.InRange(dumper.DumpPosition, 0.1f, 0.5f);
                Assert.Equal(new[] { InfractionId.ParkWithBucketRaised }, counted);
                Assert.True(Object.FindObjectOfType<ParkWithBucketRaisedInfraction>().IsInfringing());

                onScreen.SetAction(Action(RewiredActions.Machinery_Dump), -1f);
                Frames(150);
                Assert.Equal(0f, dumper.DumpPosition);
                Assert.Equal(Quaternion.identity, dumper.DumpLocalRotation);
                Assert.False(Object.FindObjectOfType<ParkWithBucketRaisedInfraction>().IsInfringing());
            }
            finally
            {
                ReleaseCabin();
            }
        }

        /// <summary>
        /// The mining product's wheel loader: its boom lever raises its bucket, its bucket lever tilts
        /// it and the cabin's steering wheel turns its front frame.
        /// </summary>
        [Fact]
        public void TheWheelLoadersLeversRaiseAndTiltItsBucketAndItsSteeringTurnsItsFrontFrame()
        {
            DiContainer boot = BootedSimulation.Boot("MQ");
            BootedSimulation.Login(boot, MenuKey.KomatsuWA900);
            var user = (BaseUserVehicle)BootedSimulation.Load(boot).Resolve<IVehicleService>().MainVehicle;
            var loader = user.GetComponentInVehicle<WheelLoaderDescriptor>();
            Transform digger = user.GetComponentInVehicle<SandManipulator>().transform;
            float height = digger.position.y;
            Quaternion bucket = loader.bucketAxis.localRotation;
            var onScreen = OnGUIControllerForRewired.Instance;
            try
            {
                onScreen.SetAction(Action(RewiredActions.Machinery_Boom), 1f);
                Frames(60);
                onScreen.SetAction(Action(RewiredActions.Machinery_Boom), 0f);
                Frames(1);
                Assert.True(digger.position.y > height + 1f, height + " -> " + digger.position.y);
                Assert.Equal(bucket, loader.bucketAxis.localRotation);

                onScreen.SetAction(Action(RewiredActions.Machinery_Bucket), 1f);
                Frames(30);
                onScreen.SetAction(Action(RewiredActions.Machinery_Bucket), 0f);
                Assert.True(Quaternion.Angle(bucket, loader.bucketAxis.localRotation) > 10f);

                BabelInput.SetButtonValue(BabelSignal.Wheel, 0.75f);
                Frames(3);
                Assert.Equal(20f, loader.steeringAxis.localEulerAngles.y, 1);
            }
            finally
            {
                ReleaseCabin();
            }
        }
    }
}
