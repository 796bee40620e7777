using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleDatabase;
using Xunit;
using Zenject;
using static Simulator.Tests.GuiServiceTests;
using static Simulator.Tests.VehicleSystemsTests;

namespace Simulator.Tests
{
    /// <summary>
    /// The machines' parts (mining, J19; infractions, J15): their levers through the input modules
    /// into the parts, and what the program reads back from them.
    /// </summary>
    [Collection("Unity")]
    public class MachineryTests
    {
        [Fact]
        public void ParkingWithTheDumpersBodyRaisedByItsLeverIsAnInfraction()
        {
            InstallSource<OnGUIControllerForRewired>("OnGUI",
                new[] { RewiredActions.Machinery_Dump, RewiredActions.Vehicle_Handbrake }, new int[0], c => { });
            BaseUserVehicle dumperTruck = CatalogueVehicle(MenuKey.KomatsuHD985, out DiContainer scene);
            var dumper = dumperTruck.GetComponentInVehicle<Dumper>();
            var infraction = new GameObject("Infraction").AddComponent<ParkWithBucketRaisedInfraction>();
            scene.Inject(infraction);
            infraction.Init();
            int infractions = 0;
            infraction.OnInfraction += i => infractions++;
            var onScreen = OnGUIControllerForRewired.Instance;

            onScreen.SetAction(Action(RewiredActions.Vehicle_Handbrake), 1f);
            Frames(30);
            Assert.Equal(0, infractions);

            onScreen.SetAction(Action(RewiredActions.Machinery_Dump), 1f);
            Frames(60);
            Assert.InRange(dumper.DumpPosition, 0.1f, 0.5f);
            Assert.Equal(1, infractions);
            Assert.True(infraction.IsInfringing());

            onScreen.SetAction(Action(RewiredActions.Machinery_Dump), -1f);
            Frames(150);
            Assert.Equal(0f, dumper.DumpPosition);
            Assert.Equal(Quaternion.identity, dumper.DumpLocalRotation);
            Assert.False(infraction.IsInfringing());
        }
    }
}
