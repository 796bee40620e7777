/*
 * Defines the writers that copy one vehicle subsystem's state to data bus keys on each call to
 * Write. ComponentWriter is a self-typed base whose static Create looks up TComponent on the
 * vehicle, builds TClass and stores the bus and component, returning null when the vehicle lacks
 * the component. Most writers derive from it and only implement Write. DoorsWriter,
 * VehicleInputWriter, LightsWriter, SnowplowLightsWriter and SceneryCargoManagerWriter build
 * themselves from other sources. DataBusWriter holds them as IBusWriter, calls Write once per
 * frame and Dispose at scene end. DoorsWriter also pushes door changes from events.
 */
using TellaDor;
using VehicleDynamics;
using System;
using System.Linq;

namespace TellaDor.Services.Bus
{

    /// <summary>
    /// The constraint lets Create construct the concrete writer through new() and call the private
    /// Inject on it, which compiles because the call sits inside this base class. Subclasses
    /// therefore need a public parameterless constructor, and they receive a non-null component.
    /// </summary>
    public abstract class ComponentWriter<TComponent, TClass>
    where TClass: ComponentWriter<TComponent, TClass>, new()
    {
        protected TComponent component;
        protected IDataBusService bus;
        protected ComponentWriter() {}

        private void Inject(IDataBusService bus, TComponent component)
        {
            this.component = component;
            this.bus = bus;
        }

        public static TClass Create(IDataBusService bus, IVehicle vehicle)
        {
            // The vehicle is queried once at creation. The writer keeps that component for its
            // lifetime.
            TComponent component = vehicle.GetInteriorComponent<TComponent>();

            if (component != null)
            {
                var res = new TClass();
                res.Inject(bus,component);
                return res;
            }

            return null;
            
        }
    }

    public class EngineWriter : ComponentWriter<IEngine, EngineWriter>,IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.EngineTorque, component.Torque());
            bus.Write(DataBusKey.RPM, component.Rpm());
            bus.Write(DataBusKey.RpmNormalized, component.Rpm() / component.MaxRpm);
            // MotorStatus needs a working engine that has not stalled, while EngineRunning ignores
            // stalling. So a working but stalled engine gives MotorStatus false and EngineRunning
            // true.
            bus.Write(DataBusKey.MotorStatus, component.IsWorking() && !component.IsStalled());
            bus.Write(DataBusKey.EngineRunning, component.IsWorking());
        }

        public void Dispose()
        {

        }
    }


    public class IgnitionWriter: ComponentWriter<IIgnitionController, IgnitionWriter>, IBusWriter
    {
        public void Write()
        {
            // The key as the vehicle and the dashboard read it: -1 off, 0 contact, 1 start.
            bus.Write(DataBusKey.IgnitionKey, (int)component.Status - 1);
        }

        public void Dispose()
        {

        }
    }

    public class GearboxWriter : ComponentWriter<IGearbox, GearboxWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.IsAutomatic, component.IsAutomatic());
            bus.Write(DataBusKey.IsManual, component.IsManual());
            bus.Write(DataBusKey.IsGearboxShifting, component.IsShifting());
            bus.Write(DataBusKey.Gear, component.Gear());
            bus.Write(DataBusKey.AutomaticGear, component.GetAutomaticMode());

        }

        public void Dispose()
        {

        }
    }

    public class KickstandWriter: ComponentWriter<IKickstand, KickstandWriter>,IBusWriter
    {
 

        public void Write()
        {
            bus.Write(DataBusKey.KickStand, component.IsMounted);
        }

        public void Dispose()
        {

        }
    }


    public class FuelTankWriter: ComponentWriter<IFuelTank, FuelTankWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.FillRate, component.FillRate);
            bus.Write(DataBusKey.SufficientMeanSpeed, component.SufficientMeanSpeed);
            bus.Write(DataBusKey.SufficientSpeed, component.SufficientSpeed);
            bus.Write(DataBusKey.FuelConsumption, component.Consumption);
            bus.Write(DataBusKey.AverageFuelConsumption, component.MeanConsumption);
            bus.Write(DataBusKey.Range, component.Range);
            bus.Write(DataBusKey.Emissions, component.EmissionsInGramsPerKm);
            bus.Write(DataBusKey.MeanEmissions, component.MeanEmissionsInGramsPerKm);
            bus.Write(DataBusKey.AccumulateEmissions, component.AccumulateEmissionsCo2InKg);
            // Autonomy repeats Range under a second key, so readers of either key get the same
            // value.
            bus.Write(DataBusKey.Autonomy, component.Range);
            bus.Write(DataBusKey.FuelRate, component.FuelRate);
            bus.Write(DataBusKey.AccumulatedConsumption, component.AccumulatedConsumption);
        }

        public void Dispose()
        {
        }
    }


    public class FifthWheelWriter: ComponentWriter<IFifthWheel, FifthWheelWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.FifthWheel, component.IsCoupled);
        }

        public void Dispose()
        {

        }
    }
    public class GearPreselectorWriter : ComponentWriter<IGearPreselector, GearPreselectorWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.IsPreselectedGear, component.HasPreselectedGear);
            bus.Write(DataBusKey.GearInSecuencial, component.PreselectedGear);
        }

        public void Dispose()
        {

        }
    }
    public class AidsWriter : ComponentWriter<IAids, AidsWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.DifferentialLock, component.IsDifferentialLockActive);
            bus.Write(DataBusKey.Abs, component.IsAbsActive);
            bus.Write(DataBusKey.Asr, component.IsAsrActive);
            bus.Write(DataBusKey.Esp, component.IsEspActive);
            bus.Write(DataBusKey.AsrEngaged, component.IsAsrEngaged);
            bus.Write(DataBusKey.EspEngaged, component.IsEspEngaged);
        }

        public void Dispose()
        {

        }
    }

    /// <summary>
    /// Keeps a flat bool array with one entry per door: the main vehicle's collection first, then
    /// each trailer's, in the order Create collected them. Example: a main vehicle with 3 doors and
    /// one trailer with 2 give 5 entries, with indexes 0 to 2 for the main vehicle and 3 to 4 for
    /// the trailer.
    /// </summary>
    public class DoorsWriter : IBusWriter
    {
        IDataBusService bus;
        IDoorCollection doorsOfMainVehicle;
        IDoorCollection[] doorsOfTrailers;
        IDoorCollection[] allDoors;

        bool[] doorsState;

        public DoorsWriter(IDataBusService bus, IDoorCollection doorsOfMainVehicle, IDoorCollection[] doorsOfTrailers, IDoorCollection[] allDoors)
        {
            this.bus = bus;
            this.doorsOfMainVehicle = doorsOfMainVehicle;
            this.doorsOfTrailers = doorsOfTrailers;
            this.allDoors = allDoors;
            // The array length is fixed here from the door counts at construction.
            var totalCount = allDoors.Sum(collection => collection.Count);
            doorsState = new bool[totalCount];

            foreach (var doorCollection in allDoors)
            {
                // Dispose removes these handlers. Without that, the collections would keep calling
                // OnDoorToogle after the scene ends.
                doorCollection.OnDoorToggled += OnDoorToogle;
            }

            // Seeds the bus with the initial door state. Because the index is 0, it also writes
            // IsTrailerDoorOpen.
            OnDoorToogle(0,new Door(false));
        }

        /// <summary>
        /// Returns null when neither the main vehicle nor any trailer has a door collection. When
        /// present, the main vehicle's collection is first in allDoors, and only trailer
        /// collections go into doorsOfTrailers.
        /// </summary>
        public static DoorsWriter Create(IDataBusService bus, IVehicleService vehicleService)
        {
            var allDoors = new System.Collections.Generic.List<IDoorCollection>();
            var doorsOfTrailers = new System.Collections.Generic.List<IDoorCollection>();

            var doorsOfMainVehicle = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IDoorCollection>();

            if (doorsOfMainVehicle != null)
            {
                allDoors.Add(doorsOfMainVehicle);
            }

            foreach (var item in vehicleService.Trailers)
            {
                var doorsOfTrailer = item.Dynamics.GetInteriorComponent<IDoorCollection>();
                if (doorsOfTrailer!=null)
                {
                    allDoors.Add(doorsOfTrailer);
                    doorsOfTrailers.Add(doorsOfTrailer);
                }
            }

            if (allDoors.Count>0)
            {
                var arrayDoorsOfTrailers = doorsOfTrailers.ToArray();
                var arrayAllDoors = allDoors.ToArray();
                doorsOfTrailers.Clear();
                allDoors.Clear();

                doorsOfTrailers = null;
                allDoors = null;

                return new DoorsWriter(bus, doorsOfMainVehicle,arrayDoorsOfTrailers,arrayAllDoors);
            }

            return null;
        }

        void OnDoorToogle(int index, Door door)
        {
            UpdateDoorsState();
            // The same array instance is written every time and updated in place. After the first
            // write creates the key, only on-write subscribers run, and anyone holding the array
            // sees later door states.
            bus.Write(DataBusKey.Doors, doorsState);
            // Index 0 is the door index the toggle event reports, whichever collection raised it, so
            // the flag is read from the trailers' first doors.
            if (index == 0)
            {
                // Any trailer whose first door is open makes this true. FirstOrDefault gives false
                // for a trailer with no doors.
                bus.Write(DataBusKey.IsTrailerDoorOpen, doorsOfTrailers.Any(trailer => trailer.DoorsState.FirstOrDefault()));
            }
        }

        /// <summary>
        /// Walks the collections in allDoors order, so each door's index depends on how many doors
        /// come before it.
        /// </summary>
        private void UpdateDoorsState()
        {
            int collectionIndex = 0;
            foreach (var collection in allDoors)
            {
                foreach (var state in collection.DoorsState)
                {
                    doorsState[collectionIndex] = state;
                    collectionIndex++;
                }
            }
        }

        /// <summary>
        /// Runs every frame, in addition to the door writes pushed by toggle events.
        /// </summary>
        public void Write()
        {
            bus.Write(DataBusKey.BusFrontDoor, doorsOfMainVehicle.IsMainDoorOpen());
            WriteBackDoor();
        }

        /// <summary>
        /// Example: a main vehicle with 2 doors whose secondary doors are open writes true and
        /// skips the trailers. With a single main door, the secondary check is skipped, and the
        /// result is true when any trailer door is open. The break only leaves the inner loop,
        /// which does not change the result.
        /// </summary>
        private void WriteBackDoor()
        {
            bool isBackdoorOpened = doorsOfMainVehicle.DoorsState.Count()>1 && doorsOfMainVehicle.IsSecondaryDoorsOpen();
            if (isBackdoorOpened)
            {
                bus.Write(DataBusKey.BusBackDoors, true);
                return;
            }

            bool isTrailerDoorOpened = false;
            for (int i = 0; i < doorsOfTrailers.Length; i++)
            {
                var doorCollection = doorsOfTrailers[i];
                for (int j = 0; j < doorCollection.DoorsState.Length; j++)
                {
                    if (doorCollection.DoorsState[j])
                    {
                        isTrailerDoorOpened = true;
                        break;
                    }
                }
            }
            bus.Write(DataBusKey.BusBackDoors, isTrailerDoorOpened);
        }

        /// <summary>
        /// The collection arrays are nulled here, so Write must not be called after Dispose.
        /// </summary>
        public void Dispose()
        {
            foreach (var item in allDoors)
            {
                item.OnDoorToggled -= OnDoorToogle;
            }

            doorsOfTrailers = null;
            allDoors = null;
        }
    }

    public class SensorControllerWriter : ComponentWriter<VehicleDynamics.Sensor.ISensorController, SensorControllerWriter>, IBusWriter
    {
        public void Write()
        {
            // Each warning key is true for any status other than Off. CollisionWarning combines
            // the front and rear statuses.
            bus.Write(DataBusKey.LaneDepartureWarning, component.LaneDepartureWarningStatus != VehicleDynamics.Sensor.LaneDepartureStatus.Off);
            bus.Write(DataBusKey.CollisionWarning, component.FrontCollisionWarningStatus != VehicleDynamics.Sensor.CollisionWarningStatus.Off ||
                                                    component.RearCollisionWarningStatus != VehicleDynamics.Sensor.CollisionWarningStatus.Off);
            bus.Write(DataBusKey.VelocityNormalized, component.SpeedNormalized);
        }

        public void Dispose()
        {

        }
    }
    public class SnowPlowWriter : ComponentWriter<ISnowPlow, SnowPlowWriter>, IBusWriter
    {
        public void Write()
        {
            // SnowPlowDown is always the negation of SnowPlowUp.
            bus.Write(DataBusKey.SnowPlowDown, !component.IsSnowPlowUp);
            bus.Write(DataBusKey.SnowPlowUp, component.IsSnowPlowUp);
            bus.Write(DataBusKey.ShovelHeight, component.Lift);
            bus.Write(DataBusKey.LeftShovelAngle, component.LeftBlade.Turn);
            bus.Write(DataBusKey.RightShovelAngle, component.RightBlade.Turn);
            bus.Write(DataBusKey.FloatingMode, component.IsInFloatingMode);
            // The salt spreader, when the plough carries one (as its input module reads it).
            if (component.SaltSpreader != null)
            {
                // When there is no spreader, SaltSpread and AmountOfSalt are not written. They
                // keep their last value, or stay absent from the bus.
                bus.Write(DataBusKey.SaltSpread, component.SaltSpreader.IsOn);
                bus.Write(DataBusKey.AmountOfSalt, component.SaltSpreader.SpreadAccumulated);
            }
        }

        public void Dispose()
        {

        }
    }

    /// <summary>
    /// Create never returns null, so this writer is always added to DataBusWriter's list.
    /// </summary>
    public class VehicleInputWriter : IBusWriter
    {

        IDataBusService bus;
        private IVehicleService vehicleService;
        private IInputService input;
        private IVehicleInput inputController;

        public VehicleInputWriter(IDataBusService bus, IVehicleService vehicleService, IInputService input)
        {
            this.bus = bus;
            this.vehicleService = vehicleService;
            this.input = input;
        }

        public static VehicleInputWriter Create(IDataBusService bus, IVehicleService vehicleService, IInputService input)
        {
            return new VehicleInputWriter(bus, vehicleService, input);
        }

        public void Write()
        {
            // IVehicleInput is looked up on the first Write, not at creation, and kept for later
            // frames.
            if (inputController == null)
            {
                inputController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
            }

            bus.Write(DataBusKey.SteerPosition, inputController.Steer());
            bus.Write(DataBusKey.SteeringInput, input.GetAxis(InputCatalog.STEERING));
            // BrakePedal and FrontBrake both carry the front brake input.
            bus.Write(DataBusKey.BrakePedal, inputController.FrontBrake());
            bus.Write(DataBusKey.FrontBrake, inputController.FrontBrake());
            bus.Write(DataBusKey.RearBrake, inputController.RearBrake());
            // IgnitionWriter also writes IgnitionKey earlier in the same frame. This write comes
            // later, so this value is the one left on the bus.
            bus.Write(DataBusKey.IgnitionKey, inputController.KeyState());
            bus.Write(DataBusKey.GasPedal, inputController.Throttle());
            bus.Write(DataBusKey.ClutchPedal, inputController.ClutchPedal());
            bus.Write(DataBusKey.HandBrake, inputController.IsHandbrake());
            bus.Write(DataBusKey.Retarder, inputController.RetarderPosition());
            bus.Write(DataBusKey.IsTrailerBrake, inputController.IsTrailerBrake());
            bus.Write(DataBusKey.Belt, input.GetButton(RewiredActions.Vehicle_Belt));

            bus.Write(DataBusKey.HighBeamInput, input.GetButton(InputCatalog.HIGH_BEAM));
            bus.Write(DataBusKey.WiperButton, input.GetButton(InputCatalog.WIPER_TYPE));

            if (inputController.IsHandbrake())
            {
                // TotalBrakePedal is 1 minus the brake input. Full brake 1.0 gives 0, and the
                // emergency brake (the handbrake) also forces 0.
                bus.Write(DataBusKey.TotalBrakePedal, 0f);
            }
            else
            {
                // Example: a front brake input of 0.3 writes 0.7.
                bus.Write(DataBusKey.TotalBrakePedal,  (1- inputController.FrontBrake()));
            }

        }

        public void Dispose()
        {

        }
    }

    /// <summary>
    /// The constructor is private, so instances come only from Create, which never returns null.
    /// </summary>
    public class LightsWriter : IBusWriter
    {
        IDataBusService bus;

        IVehicleLightsController lightController;
        LightsWriter(IDataBusService bus, IVehicleLightsController lightController)
        {
            this.bus = bus;
            this.lightController = lightController;

        }

        public static LightsWriter Create(IDataBusService bus, IVehicleLightsController lightController)
        {
            return new LightsWriter(bus, lightController);
        }

        public void Write()
        {
            // Each key gets the controller's status for one LightID, read again on every frame.
            bus.Write(DataBusKey.PositionLights, this.lightController.GetLightStatus(VehicleLightsController.LightID.SideLight));
            bus.Write(DataBusKey.BeamLights, this.lightController.GetLightStatus(VehicleLightsController.LightID.DippedBeam));
            bus.Write(DataBusKey.FullBeamLights, this.lightController.GetLightStatus(VehicleLightsController.LightID.FullBeam));
            bus.Write(DataBusKey.FrontFogLights, this.lightController.GetLightStatus(VehicleLightsController.LightID.FrontFog));
            bus.Write(DataBusKey.RearFogLights, this.lightController.GetLightStatus(VehicleLightsController.LightID.RearFog));
            bus.Write(DataBusKey.LeftBlinkerLights, this.lightController.GetLightStatus(VehicleLightsController.LightID.LeftBlinker));
            bus.Write(DataBusKey.RightBlinkerLights, this.lightController.GetLightStatus(VehicleLightsController.LightID.RightBlinker));
            bus.Write(DataBusKey.WarningLights, this.lightController.GetLightStatus(VehicleLightsController.LightID.Warning));
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Created only when the vehicle has an ISnowPlow component. Its values come from the light
    /// controller's Emergency and Rotary lights.
    /// </summary>
    public class SnowplowLightsWriter : IBusWriter
    {
        readonly IDataBusService bus;
        readonly ISnowPlow snowPlow;
        IVehicleLightsController lightsController;
        SnowplowLightsWriter(IDataBusService bus, ISnowPlow snowPlow, IVehicleLightsController lightsController)
        {
            this.bus = bus;
            this.snowPlow = snowPlow;
            this.lightsController = lightsController;
        }
        public static SnowplowLightsWriter Create(IDataBusService bus, IVehicle vehicle, IVehicleLightsController lightsController)
        {
            var component = vehicle.GetInteriorComponent<ISnowPlow>();
            if (!ObjectUtil.IsNull(component))
            {
                return new SnowplowLightsWriter(bus, component, lightsController);
            }

            return null;
        }

        public void Write()
        { 
            bus.Write(DataBusKey.SnowPlowLight,lightsController.GetLightStatus(VehicleLightsController.LightID.Emergency));
            bus.Write(DataBusKey.SnowplowRotaryLights, lightsController.GetLightStatus(VehicleLightsController.LightID.Rotary));
        }

        public void Dispose()
        {

        }
    }

    public class SpeedControlDeviceWriter : ComponentWriter<ISpeedControlDevice, SpeedControlDeviceWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.SpeedControlDeviceStatus, component.CurrentStatus);
        }

        public void Dispose()
        {

        }
    }


    public class CargoWriter : ComponentWriter<ICargo, CargoWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.CargoFillRate, component.FillLevel());
        }

        public void Dispose()
        {

        }
    }

    public class DumperWriter : ComponentWriter<IDumper, DumperWriter>, IBusWriter
    {
        public void Write()
        {
            bus.Write(DataBusKey.DumpPosition, component.DumpPosition);
        }

        public void Dispose()
        {

        }
    }

    public class SceneryCargoManagerWriter : IBusWriter
    {
        IDataBusService bus;
        ISceneryCargoManager sceneryCargoManager;

        public SceneryCargoManagerWriter(IDataBusService bus, ISceneryCargoManager sceneryCargoManager)
        {
            this.bus = bus;
            this.sceneryCargoManager = sceneryCargoManager;
        }
        /// <summary>
        /// Returns null when the optional mining service is absent or has no cargo manager, so
        /// scenes without one get no cargo writer.
        /// </summary>
        public static SceneryCargoManagerWriter Create(IDataBusService bus, IMiningOperationsService miningOperationService)
        {
            ISceneryCargoManager sceneryCargoManager = null;
            if (miningOperationService != null)
            {
                sceneryCargoManager = miningOperationService.GetCargoManager();
            }
            if (sceneryCargoManager!=null)
            {
                return new SceneryCargoManagerWriter(bus,sceneryCargoManager);
            }

            return null;
        }

        public void Write()
        {
            bus.Write(DataBusKey.CargoInVehicle, sceneryCargoManager.CargoInVehicle);
            bus.Write(DataBusKey.SandUnloadedOnDumper, sceneryCargoManager.SandUnloadedOnDumper);
            bus.Write(DataBusKey.RocksUnloadedOnDumper, sceneryCargoManager.RocksUnloadedOnDumper);
            bus.Write(DataBusKey.SandUnloadedOnGround, sceneryCargoManager.SandUnloadedOnGround);
            bus.Write(DataBusKey.RocksUnloadedOnGround, sceneryCargoManager.RocksUnloadedOnGround);
            bus.Write(DataBusKey.MaterialUnloadedOnCrusher, sceneryCargoManager.MaterialUnloadedOnCrusher);
        }

        public void Dispose()
        {

        }
    }

    public class ForkControllerWriter : ComponentWriter<IFork, ForkControllerWriter>, IBusWriter
    {
        public void Write()
        {
            // Each key is a per-frame flag of whether the fork reports that motion.
            bus.Write(DataBusKey.SideShift, component.IsSideShifting);
            bus.Write(DataBusKey.ForwardShift, component.IsForwardShifting);
            bus.Write(DataBusKey.Lift, component.IsLifting);
            bus.Write(DataBusKey.Tilt, component.IsTitling);
        }

        public void Dispose()
        {

        }
    }
}
