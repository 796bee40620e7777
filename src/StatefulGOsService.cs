/*
 * Resets every StatefulGODescriptor in the scene each time the vehicle service starts a spawn.
 * Injection subscribes to vehicle readiness, and only once that fires is the spawn handler hooked.
 * InitializeInScene collects the descriptors and signals readiness. A spawn before
 * InitializeInScene or after FinalizeInScene does nothing, because the list is null then.
 * OnExerciseEndInScene unhooks the spawn handler.
 */
using TellaDor.Services;
using TellaDor;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using VehicleDynamics;

public class StatefulGOsService : IStatefulGOsService, ISceneService, IService
{
    public string ServiceName { get; private set; }

    public bool IsServiceReady { get; private set; }

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    private IVehicleService _vehicleService;
    private List<StatefulGODescriptor> _stateFullGOs;

    [Inject]
    private void ResolveDependencies(IVehicleService vehicleService)
    {
        _vehicleService = vehicleService;
        _vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    private void OnVehicleReady()
    {
        // Each vehicle-ready call adds one subscription, and OnExerciseEndInScene removes one; two
        // ready calls without an unhook make Respawn run twice per spawn.
        _vehicleService.OnStartSpawn += HandleOnStartSpawn;
    }

    private void HandleOnStartSpawn()
    {
        if(_stateFullGOs == null)
        {
            return;
        }

        foreach(StatefulGODescriptor statefulGO in _stateFullGOs)
        {
            statefulGO.Respawn();
        }
    }

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // The search is made once here, so descriptors on inactive GameObjects or ones created
        // later are not reset.
        var statefulGOs = GameObject.FindObjectsOfType<StatefulGODescriptor>();
        _stateFullGOs = new List<StatefulGODescriptor>(statefulGOs.Length);

        for (int i = 0; i < statefulGOs.Length; i++)
        {
            _stateFullGOs.Add(statefulGOs[i]);
        }

        // The flag is set before the event is raised, so handlers already see IsServiceReady as
        // true.
        IsServiceReady = true;
        if(OnServiceReady != null)
        {
            OnServiceReady(this);
        }
    }

    public void FinalizeInScene()
    {
        if (_stateFullGOs != null)
        {
            _stateFullGOs.Clear();
        }
        _stateFullGOs = null;
    }

    public void OnExerciseEndInScene()
    {
        if(_vehicleService != null)
        {
           _vehicleService.OnStartSpawn -= HandleOnStartSpawn;
        }
    }
}
