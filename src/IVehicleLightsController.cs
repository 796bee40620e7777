/*
 * Zenject-initializable contract that reads and sets lights by LightID, with a readiness flag and
 * a ready event.
 */
using System;
using UnityEngine;
using Zenject;

public interface IVehicleLightsController : IInitializable {
    bool GetLightStatus(VehicleLightsController.LightID lightID);
    void SetLightEnabled(VehicleLightsController.LightID lightID, bool IsEnabled);
    
    bool IsReady { get; }
    event Action OnReady;
}
