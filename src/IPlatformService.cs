using System;
using UnityEngine;
using Zenject;

public interface IPlatformService {
    /// <summary>
    /// Success is reported through the callback rather than a return value.
    /// </summary>
    void StartPlatform(Action<bool> startedAction);

    void StopPlatform();

    bool IsPlatfomInitialized();

    void ToInitialPosition();

    /// <summary>
    /// Takes roll first, then pitch.
    /// </summary>
    void UpdatePitch(float roll, float pitch);

    void UpdateAcceleration(float x, float y, float z);
    void UpdateAcceleration(Vector3 acceleration);

    /// <summary>
    /// Obtiene la aceleración actual enviada a los actuadores del simulador.
    /// </summary>
    Vector3 GetCurrentAcceleration();

    void PlayRumble(RumbleType type, float intensity);
    void StopRumble();
}
