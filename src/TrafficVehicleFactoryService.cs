/*
 * Scene service that owns a TrafficVehicleFactory and hands out vehicles by id from a serialized
 * list of piece collections. InitializeInScene reports a second instance through OnServiceFailed;
 * otherwise it creates the factory and sets it up, and OnFactoryLoaded reports ready or failed
 * depending on IsReady. Create looks the id up and falls back to the first collection when it is
 * absent. FinalizeInScene disposes every collection and drops the list.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using VehicleFactory;
using Zenject;

public class TrafficVehicleFactoryService : MonoService, ITrafficVehicleFactoryService 
{
    [Inject] private ISpawnService _spawnService;
    [Inject] private DiContainer _container;
        
    private TrafficVehicleFactory _trafficVehicleFactory;

    [SerializeField] private List<TrafficVehiclePieceCollection> _trafficvehicles;

    public TrafficVehicleFactory TrafficVehicleFactory
    {
        get { return _trafficVehicleFactory; }
    }

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        if(CheckInstance())
        {
            if (OnServiceFailed != null) OnServiceFailed(this, ErrorCodes.GROUP_SERVICES, ErrorCodes.CODE_SERVICES_INSTANCED_TWICE, string.Format("Service {0} has been instanced twice", ServiceName));
            return;
        }
        _trafficVehicleFactory = new TrafficVehicleFactory(_spawnService, _container);
        _trafficVehicleFactory.Setup(_spawnService, OnFactoryLoaded);
        
    }
    public void OnExerciseEndInScene()
    {
        // Marks the service ready without raising OnServiceReady.
        IsServiceReady = true;
    }

    public void FinalizeInScene()
    {
        foreach (var vehicle in _trafficvehicles)
        {
            vehicle.Dispose();
        }
        _trafficvehicles.Clear();
        // After this the list is null, so a later Create would throw.
        _trafficvehicles = null;
    }

    public void Create(TrafficVehicleInfo.Id vehicleId, System.Action<GameObject> onVehicleCreated)
    {
        // FirstOrDefault yields null when no collection has the id; the fallback then needs a
        // non-empty list, or indexing throws.
        TrafficVehiclePieceCollection requestedVehicle = _trafficvehicles.FirstOrDefault(item => item.Id == vehicleId);

        if(requestedVehicle.IsNull())
        {
            string message = "Vehicle " + vehicleId + " not found in traffic vehicle factory";
            logger.LogWarning(ServiceName, message + " Loading Default Vehicle!");
            requestedVehicle = _trafficvehicles[0];
        }

        _trafficVehicleFactory.Create(requestedVehicle, onVehicleCreated);
    }

    public override event ServiceReady OnServiceReady;
    public override event ServiceInitializationFailed OnServiceFailed;

    private void OnFactoryLoaded(BaseTrafficVehicleFactory vehicleFactory)
    {
        if (_trafficVehicleFactory.IsReady())
        {
            IsServiceReady = true;

            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }
        else
        {
            IsServiceReady = false;

            if (OnServiceFailed != null) OnServiceFailed(this, ErrorCodes.GROUP_TRAFFIC, ErrorCodes.CODE_TRAFFIC_DB_NOT_FOUND, "TrafficVehicles Database error found. It could not find the necessary vehicles");
        }
    }
}
