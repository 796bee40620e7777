/*
 * Implements the output service interface without driving any device. It always reports itself
 * ready, and its output methods return at once without doing anything. Its only active behaviour
 * is to raise OnServiceReady during GlobalInitialization. Code that waits for an output service
 * can therefore run with no platform or force feedback hardware attached.
 */
using TellaDor.Services;
using UnityEngine;

public class FakeOutputService : IOutputService {
    public string ServiceName {
        get {
            return "FakeOutputService";
        }
    }

    public bool IsServiceReady {
        get {
            return true;
        }
    }

    /// <summary>
    /// The event is raised synchronously inside this call. A handler only receives it if it
    /// subscribed before GlobalInitialization runs.
    /// </summary>
    public void GlobalInitialization() {
        if(OnServiceReady != null) {
            OnServiceReady(this);
        }
    }

    public event ServiceReady OnServiceReady;

    /// <summary>
    /// The add and remove accessors are empty, so subscribed handlers are dropped and this event
    /// can never be raised.
    /// </summary>
    public event ServiceInitializationFailed OnServiceFailed {
        add {
        }
        remove {
        }
    }

    public void StartFeelingOutput() {
    }

    public void SetDefaultFeeling() {
    }

    public void UpdateSelfAligningTorque(float intensity) {
    }

    public void PlatformToInitialPosition() {
    }

    public void SetPlatformAcceleration(Vector3 acceleration) {
    }

    public void SetPlatformRotation(Vector3 normalizedRotation) {
    }

    public void RumbleOnSmoothTerrain(float intensity) {
    }

    public void RumbleOnRoughTerrain(float intensity) {
    }

    public void RumbleOnStallSituation() {
    }

    public void RumbleOnIgnitionSituation(float intensity) {
    }

    public void RumbleBrakePedal(float intensity) {
    }

    public void StopRumbling() {
    }

    public void LockGearbox(bool isLocked) {
    }

    public void LockSteering(bool isLocked) {
    }

    public void WriteValue(BabelSignal signal, float value) {
    }

    public void Dispose() {
    }
}
