using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services;
using TellaDor.Vehicles;
using VehicleDynamics;
using VehicleDatabase;
using VehiclePhysics;
using Xunit;
using Zenject;
using static Simulator.Tests.VehicleSystemsTests;

namespace Simulator.Tests
{
    /// <summary>
    /// The chassis' interior components worked by the driver's controls: the doors, the
    /// motorcycle's kickstand, the rider's fall and push.
    /// </summary>
    [Collection("Unity")]
    public class ChassisTests
    {
        /// <summary>
        /// The truck's and the motorbike's exercises in the simulation after the boot, their parts
        /// their prefabs': the truck's door buttons (its one door the main one), the motorbike's
        /// kickstand, fall, get-up and push.
        /// </summary>
        [Fact]
        public void TheOnScreenControlsWorkTheDoorsTheKickstandTheRidersFallAndHisPush()
        {
            DiContainer truck = BootedSimulation.Start();
            var doors = ((BaseUserVehicle)truck.Resolve<IVehicleService>().MainVehicle).GetComponentInVehicle<DoorCollection>();
            var toggled = new List<int>();
            doors.OnDoorToggled += (index, door) => toggled.Add(door.IsOpen ? index : -1 - index);
            void Press(int action)
            {
                OnGUIControllerForRewired.Instance.SetAction(Action(action), true);
                Frames(1);
            }

            Press(RewiredActions.Special_Systems_MainDoor);
            // The truck's own door is no trailer's.
            Assert.True(truck.Resolve<IDataBusService>().TryRead(DataBusKey.IsTrailerDoorOpen, out bool trailerDoor) && !trailerDoor);
            Press(RewiredActions.Special_Systems_SecondaryDoors);
            Assert.Equal(new[] { true }, doors.DoorsState);
            Press(RewiredActions.Special_Systems_MainDoor);
            Assert.Equal(new[] { 0, -1 }, toggled);

            DiContainer boot = BootedSimulation.Boot();
            BootedSimulation.Login(boot, MenuKey.Yamaha_YBR_125);
            var bike = (BaseUserVehicle)BootedSimulation.Load(boot).Resolve<IVehicleService>().MainVehicle;
            VehicleBase vehicle = bike.Dynamics.VehicleBase;
            var kickstand = bike.GetComponentInVehicle<Kickstand>();
            var fall = bike.GetComponentInVehicle<MotorcycleFallOff>();
            var push = bike.GetComponentInVehicle<Maneuver>();
            var falls = new List<string>();
            fall.OnFallOff += () => falls.Add("off");
            fall.OnGetUp += () => falls.Add("up");

            Press(RewiredActions.Motorcycle_KickStand);
            Assert.False(kickstand.IsMounted);
            Press(RewiredActions.Motorcycle_FallOff);
            Assert.True(fall.IsFallOff);
            Press(RewiredActions.Motorcycle_GetUp);
            Assert.Equal(new[] { "off", "up" }, falls);

            OnGUIControllerForRewired.Instance.SetAction(Action(RewiredActions.Motorcycle_Maneuver), 0.5f);
            Frames(3);
            Assert.Equal(vehicle.transform.forward * 750f, push.ResultForce);
            Vector3 pushed = vehicle.cachedRigidbody.GetAccumulatedForce();
            Assert.True(Vector3.Dot(pushed, vehicle.transform.forward) >= 750f);
            vehicle.speed = 3f;
            Frames(2);
            Assert.Equal(pushed, vehicle.cachedRigidbody.GetAccumulatedForce());
        }
    }
}
