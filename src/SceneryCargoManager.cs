/*
 * Works entirely from events. The vehicle's container reports each change in its cargo, and the
 * zone checker reports when the vehicle enters or leaves a zone. A decrease in the vehicle's cargo
 * while it is over a subscribed zone is added to that zone with its type. Each subscribed zone
 * then reports its own change, which goes into the total for the zone's kind. Dispose removes
 * every handler this class attached.
 */
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;

/// <summary>
/// Keeps the cargo of a mining scenery: what the user vehicle carries, and the totals unloaded in
/// each kind of unload zone. The vehicle's unload zone checker tells over which zone it works;
/// cargo leaving the vehicle's container there is added to that zone. The scenery's zones are
/// subscribed on injection, the dumpers' zones by the dumper spawner while a dumper waits.
/// </summary>
public class SceneryCargoManager : MonoBehaviour, ISceneryCargoManager
{
    private IVehicleService _vehicleService;
    private CCargoContainer _vehicleContainer;
    private UnloadZoneChecker _zoneChecker;
    /// <summary>
    /// The zone the vehicle is over, as last reported by the checker. It is null when the vehicle
    /// is over no zone or when that zone has been unsubscribed.
    /// </summary>
    private UnloadZoneContainer _currentZone;
    /// <summary>
    /// This list stops a zone from being subscribed twice, which would add each of its variations
    /// twice to the totals.
    /// </summary>
    private readonly List<UnloadZoneContainer> _subscribedZones = new List<UnloadZoneContainer>();

    public float CargoInVehicle
    {
        // The value is 0 until the vehicle is ready, and it stays 0 for a vehicle without a
        // container.
        get { return _vehicleContainer != null ? _vehicleContainer.GetCargo() : 0f; }
    }

    public float SandUnloadedOnDumper { get; private set; }
    public float RocksUnloadedOnDumper { get; private set; }

    public float SandUnloadedOnGround { get; private set; }
    public float RocksUnloadedOnGround { get; private set; }

    public float MaterialUnloadedOnCrusher { get; private set; }

    [Inject]
    private void Initialize(IVehicleService vehicleService)
    {
        _vehicleService = vehicleService;
        // This finds only the active zones that exist at injection time. Any zone added later must
        // be passed to SubscribeToCargoOperations.
        foreach (UnloadZoneContainer zone in FindObjectsOfType<UnloadZoneContainer>())
        {
            SubscribeToCargoOperations(zone);
        }
        _vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    private void OnVehicleReady()
    {
        // The vehicle's parts are looked up only once the vehicle is ready, because MainVehicle is
        // read at this point.
        _vehicleContainer = _vehicleService.MainVehicle.GetComponentInVehicle<CCargoContainer>();
        _zoneChecker = _vehicleService.MainVehicle.GetComponentInVehicle<UnloadZoneChecker>();
        // A vehicle with no container or no checker simply leaves that part unwatched.
        if (_vehicleContainer != null)
        {
            _vehicleContainer.OnCargoVariation += OnVehicleCargoVariation;
        }
        if (_zoneChecker != null)
        {
            _zoneChecker.OnZoneEnter += OnZoneEnter;
            _zoneChecker.OnZoneExit += OnZoneExit;
        }
    }

    public void SubscribeToCargoOperations(UnloadZoneContainer UZContainer)
    {
        // A zone that is already subscribed is ignored.
        if (_subscribedZones.Contains(UZContainer)) return;
        _subscribedZones.Add(UZContainer);
        UZContainer.OnCargoVariationInZone += OnCargoVariationInZone;
    }

    public void UnsubscribeToCargoOperations(UnloadZoneContainer UZContainer)
    {
        // For a zone that isn't subscribed, both removals change nothing.
        _subscribedZones.Remove(UZContainer);
        UZContainer.OnCargoVariationInZone -= OnCargoVariationInZone;
        // Clearing the current zone stops later unloading from being credited to a zone that is no
        // longer listened to.
        if (_currentZone == UZContainer)
        {
            _currentZone = null;
        }
    }

    public void Dispose()
    {
        // The list is copied with ToArray because UnsubscribeToCargoOperations removes items from
        // it during the loop, which would otherwise break the enumeration.
        foreach (UnloadZoneContainer zone in _subscribedZones.ToArray())
        {
            UnsubscribeToCargoOperations(zone);
        }
        if (_vehicleContainer != null)
        {
            _vehicleContainer.OnCargoVariation -= OnVehicleCargoVariation;
        }
        if (_zoneChecker != null)
        {
            _zoneChecker.OnZoneEnter -= OnZoneEnter;
            _zoneChecker.OnZoneExit -= OnZoneExit;
        }
    }

    private void OnZoneEnter(UnloadZoneContainer zone)
    {
        _currentZone = zone;
    }

    private void OnZoneExit(UnloadZoneContainer zone)
    {
        // Leaving a zone other than the current one keeps the current zone. For example, if the
        // vehicle enters A, then enters B, then leaves A, the current zone stays B.
        if (_currentZone == zone)
        {
            _currentZone = null;
        }
    }

    /// <summary>
    /// Cargo that leaves the vehicle over a subscribed zone goes into it, with its type.
    /// </summary>
    private void OnVehicleCargoVariation(float previousCargo, float newCargo, TCargoType cargoType)
    {
        // Only decreases count. Going from 12 to 8 adds 4 to the zone, while loading from 8 to 12
        // adds nothing. Checking the subscribed list also keeps zones that have been unsubscribed
        // from receiving cargo.
        if (previousCargo > newCargo && _currentZone != null && _subscribedZones.Contains(_currentZone))
        {
            _currentZone.AddCargo(previousCargo - newCargo, cargoType);
        }
    }

    private void OnCargoVariationInZone(float previousCargo, float newCargo, UnloadZone zone)
    {
        // This is the zone's own change: 20 to 24 adds 4, and a decrease lowers the total. Zone
        // kinds other than these five are ignored.
        float unloaded = newCargo - previousCargo;
        switch (zone)
        {
            case UnloadZone.Sand:
                SandUnloadedOnGround += unloaded;
                break;
            case UnloadZone.Rocks:
                RocksUnloadedOnGround += unloaded;
                break;
            case UnloadZone.Crusher:
                MaterialUnloadedOnCrusher += unloaded;
                break;
            case UnloadZone.SandDumper:
                SandUnloadedOnDumper += unloaded;
                break;
            case UnloadZone.RockDumper:
                RocksUnloadedOnDumper += unloaded;
                break;
        }
    }
}
