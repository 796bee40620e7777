/*
 * Contract for a force feedback service. It is started with a bool callback and then switched
 * active, locked or vehicle-started. Callers feed it wheel pressures, road friction and rugosity,
 * and per-side lateral forces and shocks with speed. It also sets separate vibration intensities
 * for wheel, gear, brake, clutch and RPM, and locks the gearbox.
 */
using System;
using UnityEngine;
using Zenject;

public interface IForceFeedbackService
{
    void StartForceFeedback(Action<bool> startedAction);

    void SetFBBActive(bool active);
    void SetFBBLock(bool locked);

    void SetVehicleStarted(bool started);

    void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType);

    void UpdateRoad(float friction, float rugosity);

    void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock);

    void SetWheelVibration(float intensity);
    void SetGearVibration(float intensity);
    void SetBrakeVibration(float intensity);

    void SetClucthVibration(float intensity);
    void SetRPMVibration(float intensity);
    void SetGearboxLocked(bool isLocked);
}
