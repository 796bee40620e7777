/*
 * Reports damage to the carried load while moving. The fork's pallet controller raises
 * OnDamagedLoad; above 1 km/h and outside a two-second cooldown, the event fires and the count
 * under this component's id grows.
 */
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
public class DamagedLoadInfraction : InfractionMonobehaviour
{
    private IVehicleService _vehicleService;

    private IVehicle _query;
    private IFork _fork;
    private bool _coolDown;
    private FilteredSignalEdge flankedCollisionSignalEdge;

    private ForkPalletController forkPalletController;
    override public bool IsInfringing()
    {
        return flankedCollisionSignalEdge != null && flankedCollisionSignalEdge.RawSignal;
    }
    private Dictionary<InfractionId, int> _countDictionary = new Dictionary<InfractionId, int>();

    public override int EventCount
    {
        get
        {
            return this._countDictionary.Count == 0 ? 0 : this._countDictionary[id];
        }
    }

    [Inject]
    private void Inject(IVehicleService vehicleService)
    {
        this._vehicleService = vehicleService;
        // The fork is fetched at injection, so the main vehicle's dynamics must exist by then;
        // Init needs it to reach the pallet controller.
        _fork = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IFork>();
    }

    public override void Init()
    {
        forkPalletController = _fork.GetPalletController();
        forkPalletController.OnDamagedLoad += ForkPalletController_OnDamagedLoad;
        // Only this component's id is seeded, and EventCount reads it.
        _countDictionary.Add(id, 0);
        _initialized = true;

    }

    private void ForkPalletController_OnDamagedLoad()
    {
        // Damage at 1 km/h or less is ignored.
        if (!_coolDown && _vehicleService.MainVehicle.Dynamics.VehicleRigidbody.SpeedInKilometersPerHour() > 1f)
        {
            // The cooldown starts before firing: after a counted damage at 0 s, one at 1.5 s is
            // dropped and one at 2.5 s counts.
            StartCoroutine(SetInfractionToFalse());
            FireInfractionEvent();
        }
    }

    IEnumerator SetInfractionToFalse()
    {
        _coolDown = true;
        yield return new WaitForSeconds(2f);
        _coolDown = false;
    }
    protected override void FireInfractionEvent()
    {
        if (_countDictionary.ContainsKey(id))
        {
            this._countDictionary[id]++;
        }
        base.FireInfractionEvent();
    }
    public override void Dispose()
    {
        _countDictionary.Clear();
        _countDictionary = null;
        // Without Init there is no controller to unsubscribe from.
        if (_initialized)
        {
            forkPalletController.OnDamagedLoad -= ForkPalletController_OnDamagedLoad;
        }
        base.Dispose();
    }
}
}
