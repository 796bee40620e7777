using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Input;
using VehiclePhysics;
using Xunit;
using Zenject;
using static Simulator.Tests.VehicleSystemsTests;

namespace Simulator.Tests
{
    /// <summary>
    /// The chassis' interior components worked by the driver's controls (J10): the doors, the
    /// motorcycle's kickstand, the rider's fall and push.
    /// </summary>
    [Collection("Unity")]
    public class ChassisTests
    {
        [Fact]
        public void TheOnScreenControlsWorkTheDoorsTheKickstandTheRidersFallAndHisPush()
        {
            InstallSource<OnGUIControllerForRewired>("OnGUI", new[] { RewiredActions.Motorcycle_Maneuver },
                new[] { RewiredActions.Special_Systems_MainDoor, RewiredActions.Special_Systems_SecondaryDoors, RewiredActions.Motorcycle_KickStand,
                    RewiredActions.Motorcycle_FallOff, RewiredActions.Motorcycle_GetUp }, c => { }, out DiContainer container);
            DoorCollection doors = null;
            Kickstand kickstand = null;
            MotorcycleFallOff fall = null;
            Maneuver push = null;
            VehicleBase vehicle = BuildControlledTruck(container,
                controls => new BaseInputModule[] { controls.doorsInput, controls.kickstandInput, controls.fallOffInput, controls.maneuverInput },
                physics =>
                {
                    doors = physics.AddComponent<DoorCollection>();
                    SetField(doors, "doorCount", 3);
                    kickstand = physics.AddComponent<Kickstand>();
                    fall = physics.AddComponent<MotorcycleFallOff>();
                    push = physics.AddComponent<Maneuver>();
                });
            var toggled = new List<int>();
            doors.OnDoorToggled += (index, door) => toggled.Add(door.IsOpen ? index : -1 - index);
            var falls = new List<string>();
            fall.OnFallOff += () => falls.Add("off");
            fall.OnGetUp += () => falls.Add("up");
            var onScreen = OnGUIControllerForRewired.Instance;
            void Press(int action)
            {
                onScreen.SetAction(Action(action), true);
                Frames(1);
            }

            Press(RewiredActions.Special_Systems_MainDoor);
            Press(RewiredActions.Special_Systems_SecondaryDoors);
            Assert.Equal(new[] { true, true, true }, doors.DoorsState);
            Press(RewiredActions.Special_Systems_MainDoor);
            Assert.Equal(new[] { 0, 1, 2, -1 }, toggled);
            Assert.True(doors.IsSecondaryDoorsOpen());

            Press(RewiredActions.Motorcycle_KickStand);
            Assert.False(kickstand.IsMounted);
            Press(RewiredActions.Motorcycle_FallOff);
            Assert.True(fall.IsFallOff);
            Press(RewiredActions.Motorcycle_GetUp);
            Assert.Equal(new[] { "off", "up" }, falls);

            onScreen.SetAction(Action(RewiredActions.Motorcycle_Maneuver), 0.5f);
            Frames(2);
            Assert.Equal(new Vector3(0f, 0f, 750f), push.ResultForce);
            Vector3 pushed = vehicle.cachedRigidbody.GetAccumulatedForce();
            Assert.True(pushed.z >= 750f);
            vehicle.speed = 3f;
            Frames(2);
            Assert.Equal(pushed, vehicle.cachedRigidbody.GetAccumulatedForce());
        }
    }
}
