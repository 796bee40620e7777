/*
 * Combines one platform service and one force feedback service, both injected by Zenject, behind a
 * single output service. GlobalInitialization starts both, and each reports back through its own
 * callback. Those callbacks update the two readiness flags. They raise OnServiceFailed for a part
 * that failed, and they raise OnServiceReady once both flags are true. The public methods after
 * that translate high-level effects, such as terrain rumble, steering lock and default feel, into
 * calls on the two services. Dispose returns the platform to its initial position and stops all
 * rumbling.
 */
using System;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class OutputService : MonoBehaviour, IOutputService {
    public string ServiceName {
        get {
            return "OutputService";
        }
    }

    public bool IsServiceReady {
        get {
            // Becomes true only after both start callbacks have reported success.
            return platformReady && forceFeedbackReady;
        }
    }

    [Inject]
    private IPlatformService platform;
    [Inject]
    private IForceFeedbackService ffb;

    private bool platformReady = false;
    private bool forceFeedbackReady = false;


    public void GlobalInitialization() {
        // The platform is started first. If both services report synchronously, the platform
        // callback sees forceFeedbackReady still false, so OnServiceReady is raised from
        // OnForceFeedback.
        StartPlatform(OnPlatform);
        StartForceFeedback(OnForceFeedback);
    }

    public void Dispose() {
        PlatformToInitialPosition();
        StopRumbling();
    }


    /// <summary>
    /// This callback and OnForceFeedback share one pattern. Whichever succeeds second raises
    /// OnServiceReady. A failure resets its flag, which keeps IsServiceReady false.
    /// </summary>
    private void OnPlatform(bool status) {
        platformReady = status;
        if(!status && OnServiceFailed != null) {
            OnServiceFailed(this, ErrorCodes.GROUP_OUTPUT_SERVICE, ErrorCodes.CODE_OUTPUT_PLATFORM_ERROR, "Platform Failed");
        }
        if(platformReady && forceFeedbackReady && OnServiceReady != null) {
            OnServiceReady(this);
        }

    }
    private void OnForceFeedback(bool status) {
        forceFeedbackReady = status;
        if(!status && OnServiceFailed != null) {
            OnServiceFailed(this, ErrorCodes.GROUP_OUTPUT_SERVICE, ErrorCodes.CODE_FORCE_FEEDBACK_PLATFORM_ERROR, "Force Feedback Failed");
        }
        if(platformReady && forceFeedbackReady && OnServiceReady != null) {
            OnServiceReady(this);
        }
    }



    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    // Force Feedback
    private void StartForceFeedback(Action<bool> startedAction) {
        ffb.StartForceFeedback(startedAction);
    }

    public void StartFeelingOutput() {
        ffb.SetFBBActive(true);
        ffb.SetFBBLock(false);
        ffb.SetVehicleStarted(true);
    }

    /// <summary>
    /// Para inicializar al comienzo del ejercicio y ante condiciones anormales del vehículo (por ejemplo, si se apaga)
    /// </summary>
    public void SetDefaultFeeling() {
        // These values set wheel parameters to 0.5, road friction to 0.5 with zero rugosity, and
        // all dynamic parameters to zero.
        ffb.UpdateFBBWheel(0.5f, 0.5f, 0.5f);
        ffb.UpdateRoad(0.5f, 0);
        ffb.UpdateFBBDynamic(0, 0, 0, 0, 0);
    }

    public void UpdateSelfAligningTorque(float intensity) {
        // The intensity travels in the first, speed, slot. The lateral forces and shocks are
        // zeroed, so each call also clears any dynamic values sent earlier.
        ffb.UpdateFBBDynamic(intensity, 0, 0, 0, 0);
    }

    public void LockGearbox(bool isLocked) {
        ffb.SetGearboxLocked(isLocked);
    }

    public void LockSteering(bool isLocked) {
        ffb.SetFBBLock(isLocked);
    }

    public void RumbleBrakePedal(float intensity) {
        ffb.SetBrakeVibration(intensity);
    }

    // Platform
    private void StartPlatform(Action<bool> startedAction) {
        platform.StartPlatform(startedAction);
    }

    public void PlatformToInitialPosition() {
        platform.ToInitialPosition();
    }

    public void SetPlatformAcceleration(Vector3 acceleration) {
        platform.UpdateAcceleration(acceleration);
    }

    public void SetPlatformRotation(Vector3 normalizedRotation) {
        float roll = normalizedRotation.x; //eje negativo 
        float pitch = normalizedRotation.z; //eje negativo
        // The z component is passed as the platform's first argument and x as the second.
        platform.UpdatePitch(pitch, roll);
    }

    public void RumbleOnSmoothTerrain(float intensity) {
        PlayRumble(RumbleType.SmoothTerrain, intensity);
    }

    public void RumbleOnRoughTerrain(float intensity) {
        PlayRumble(RumbleType.RoughTerrain, intensity);
    }

    /// <summary>
    /// Starts the stall rumble at full intensity.
    /// </summary>
    public void RumbleOnStallSituation() {
        // This call goes straight to the platform, bypassing the zero-intensity check in
        // PlayRumble.
        platform.PlayRumble(RumbleType.StallEffect, 1);
    }

    public void RumbleOnIgnitionSituation(float intensity) {
        PlayRumble(RumbleType.IgnitionEffect, intensity);
    }

    public void StopRumbling() {
        platform.StopRumble();
        // The brake pedal vibration is stopped as well, so any stop request also silences the
        // pedal.
        RumbleBrakePedal(0);
    }

    private void PlayRumble(RumbleType type, float intensity) {
        // An intensity of zero or less stops all rumbling, platform and brake pedal alike. For
        // example, RumbleOnRoughTerrain(0) also ends a running brake vibration.
        if(intensity <= 0) {
            StopRumbling();
        } else {
            platform.PlayRumble(type, intensity);
        }
    }


    // Babel Input
    public void WriteValue(BabelSignal signal, float value) {
        BabelInput.SetButtonValue(signal, value);
    }
}
