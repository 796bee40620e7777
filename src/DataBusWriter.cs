/*
 * Publishes the main vehicle's state to the data bus. The orchestrator drives it. Init registers
 * it for scene start and end, and disables it so Update cannot run early. InitializeInScene hooks
 * the event sources, caches the vehicle, engine and breakdown controller, writes the static info
 * once, builds the per-component writers and then enables Update. Each frame Update writes speed,
 * position, wiper and door-break values, then calls each writer in order. FinalizeInScene unhooks
 * the same sources and disposes the writers.
 */
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Bus;
using TellaDor.Services.Infraction;
using UnityEngine;
using Zenject;

public class DataBusWriter : MonoBehaviour, IInitializeInScene, IFinalizeInScene
{
    [Inject] IDataBusService bus;
    [Inject] IInputService input;
    [Inject] VehicleDynamics.IVehicleService vehicleService;
    [Inject] IVehicleLightsController lightController;
    [Inject] IVehicleWiperManager _wiperManager;
    [Inject] IInfractionService infractionService;
    /// <summary>
    /// Same injected type as _wiperManager. Update writes WiperStatus from one and Wipers from the
    /// other on every frame.
    /// </summary>
    [Inject] IVehicleWiperManager vehiclewiper;
    [Inject] IBusPassengersController busPassengersController;
    [Inject] IOrchestrator orchestrator;
    /// <summary>
    /// Optional binding that may be null. SceneryCargoManagerWriter.Create then returns null, and
    /// no cargo writer is added.
    /// </summary>
    [InjectOptional] IMiningOperationsService miningOperationService;
    private VehicleDynamics.IVehicle vehicleQuery;


    private VehicleDynamics.IEngine engine;
    private VehicleDynamics.Breakdown.IBreakdownController breakdownController;
    bool[] doorsState;
    /// <summary>
    /// Input action ids passed to the input service to subscribe the door-break and restore
    /// buttons.
    /// </summary>
    const int actionBreakDoor = 180;

    const int actionRestore = 191;

    /// <summary>
    /// _isBreakDoor records the break button press. _isBreakDoorDataBus records whether true was
    /// written to BreakDoor from the button handler while the engine was working.
    /// </summary>
    bool _isBreakDoor = false;
    bool _isBreakDoorDataBus = false;
    
    [Inject]
    void Init()
    {
        SubscribeToFlow(orchestrator);
        // Stays disabled until InitializeInScene, because Update dereferences vehicleQuery, engine
        // and writers, which are set there.
        this.enabled=false;
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInScene(this);
    }
    public void InitializeInScene()
    {
        infractionService.SubscribeAnyInfraction(OnInfraction);
        input.SubscribeButtonPressed(BreakDoorEvent,actionBreakDoor);
        input.SubscribeButtonPressed(RestoreAllEvent,actionRestore);

        vehicleQuery = vehicleService.MainVehicle.Dynamics;
        engine = vehicleQuery.GetInteriorComponent<VehicleDynamics.IEngine>();
        breakdownController = vehicleService.MainVehicle.BreakdownController;
        // Both breakdown and repair write the Breakdown key with the event's object, so
        // subscribers tell them apart by its content.
        breakdownController.OnBrokendown += OnVehicleBreakdown;
        breakdownController.OnRepaired += OnVehicleBreakdown;
        busPassengersController.OnStopRequested += OnStopRequested;

        // Written once per scene. Nothing here refreshes it afterwards.
        bus.Write(DataBusKey.VehicleStaticInfo, vehicleService.StaticInfo);
        CreateWriters();
        this.enabled = true;
    }


    /// <summary>
    /// Built in CreateWriters and set to null by DisposeWriters. Update iterates it, so Update must
    /// not run outside that span.
    /// </summary>
    List<IBusWriter> writers;
    /// <summary>
    /// Writers run in this order every frame, and a later write to a key replaces an earlier one.
    /// That is why VehicleInputWriter's IgnitionKey value, not IgnitionWriter's, is left on the bus
    /// each frame. Factories return null when the vehicle lacks the component, and AddWriter skips
    /// those.
    /// </summary>
    private void CreateWriters()
    {
        writers = new List<IBusWriter>();
        AddWriter(ComponentWriter<VehicleDynamics.IEngine, EngineWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IIgnitionController, IgnitionWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IGearbox,GearboxWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IKickstand, KickstandWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IFuelTank, FuelTankWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter < VehicleDynamics.IFifthWheel,FifthWheelWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IGearPreselector,GearPreselectorWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IAids,AidsWriter>.Create(bus, vehicleQuery));
        AddWriter(DoorsWriter.Create(bus,vehicleService));
        AddWriter(ComponentWriter<VehicleDynamics.Sensor.ISensorController, SensorControllerWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.ISnowPlow, SnowPlowWriter>.Create(bus, vehicleQuery));
        AddWriter(VehicleInputWriter.Create(bus,vehicleService,input));
        AddWriter(LightsWriter.Create(bus, lightController));
        AddWriter(ComponentWriter<VehicleDynamics.ISpeedControlDevice, SpeedControlDeviceWriter>.Create(bus, vehicleQuery));
        AddWriter(SnowplowLightsWriter.Create(bus, vehicleQuery, lightController));
        AddWriter(SceneryCargoManagerWriter.Create(bus,miningOperationService));
        AddWriter(ComponentWriter<VehicleDynamics.ICargo, CargoWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IDumper, DumperWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IFork, ForkControllerWriter>.Create(bus, vehicleQuery));
    }

    private void AddWriter(IBusWriter writer)
    {
        if (writer != null)
        {
            writers.Add(writer);
        }
    }

    /// <summary>
    /// Mirrors the subscriptions made in InitializeInScene. The cached vehicle and engine
    /// references are kept, but Update stops because the component is disabled.
    /// </summary>
    public void FinalizeInScene()
    {
        infractionService.UnSubscribeAnyInfraction(OnInfraction);

        this.breakdownController.OnBrokendown-=OnVehicleBreakdown;
        this.breakdownController.OnRepaired-=OnVehicleBreakdown;
        this.busPassengersController.OnStopRequested-=OnStopRequested;

        input.UnsubscribeButtonPressed(BreakDoorEvent, actionBreakDoor);
        input.UnsubscribeButtonPressed(RestoreAllEvent, actionRestore);

        DisposeWriters();
        this.enabled = false;
    }



    void Update()
    {
        // These keys are written every frame, so their on-write subscribers fire once per frame.
        bus.Write(DataBusKey.Velocity, vehicleQuery.VehicleRigidbody.SpeedInKilometersPerHour());
        bus.Write(DataBusKey.UserPosition, vehicleQuery.VehicleTransform.Position);
        bus.Write(DataBusKey.WiperStatus, _wiperManager.GetWiperStatus()); 
        bus.Write(DataBusKey.Wipers, vehiclewiper.GetWiperStatus());
        if(engine != null)
        {
            // While _isBreakDoor is set, BreakDoor reads true on frames where the engine works and
            // false otherwise. After RestoreAllEvent clears both flags, neither branch runs.
            if (engine.IsWorking() && _isBreakDoor && !_isBreakDoorDataBus)
            {
                bus.Write(DataBusKey.BreakDoor, _isBreakDoor);
            }
            else if (!engine.IsWorking() && _isBreakDoor)
            {
                _isBreakDoorDataBus = false;
                bus.Write(DataBusKey.BreakDoor, _isBreakDoorDataBus);
            }
        }
        
        for(int i = 0; i<writers.Count;i++)
        {
            writers[i].Write();
        }
    }

 

    /// <summary>
    /// With the engine off, only the pending flag is set, and Update publishes true once the engine
    /// works.
    /// </summary>
    private void BreakDoorEvent(InputEventData inputEventData)
    {
        _isBreakDoor = true;
        if(engine != null && engine.IsWorking())
        {
            _isBreakDoorDataBus = true;
            bus.Write(DataBusKey.BreakDoor, _isBreakDoorDataBus);
        }
    }

    /// <summary>
    /// Writes false even when no break was pending, so on-write subscribers fire on every restore
    /// press.
    /// </summary>
    private void RestoreAllEvent(InputEventData inputEventData)
    {
        _isBreakDoor = false;
        _isBreakDoorDataBus = false;
        bus.Write(DataBusKey.BreakDoor, _isBreakDoorDataBus);
    }

    /// <summary>
    /// Infractions, breakdowns and stop requests are pushed when their events fire, not polled in
    /// Update.
    /// </summary>
    private void OnInfraction(InfractionEventData obj) =>bus.Write(DataBusKey.Infraction,obj);

    private void OnVehicleBreakdown(VehicleDynamics.Breakdown.Breakdown obj) => bus.Write(DataBusKey.Breakdown, obj);

    private void OnStopRequested(bool state) => bus.Write(DataBusKey.StopRequested, state);

    /// <summary>
    /// Each writer unhooks its own handlers in Dispose. Among the writers here, only DoorsWriter's
    /// Dispose does any work.
    /// </summary>
    private void DisposeWriters()
    {
        for(int i=0;i<writers.Count;i++)
        {
            writers[i].Dispose();
        }
        writers.Clear();
        writers=null;
    }
}
