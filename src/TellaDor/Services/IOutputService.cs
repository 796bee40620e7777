/*
 * Disposable global contract for physical feedback output: steering feel, platform motion, rumble
 * effects, gearbox and steering locks, and raw signal writes.
 */
using System;
using UnityEngine;

namespace TellaDor.Services
{
    public interface IOutputService : IDisposable, IGlobalService
    {
        void StartFeelingOutput();

        void SetDefaultFeeling();
        
        void UpdateSelfAligningTorque(float intensity); //normalized between 0 and 1;

        void PlatformToInitialPosition();

        void SetPlatformAcceleration(Vector3 acceleration);

        /// <summary>
        /// Rotation is passed normalized, while acceleration is passed as a plain Vector3.
        /// </summary>
        void SetPlatformRotation(Vector3 normalizedRotation);

        void RumbleOnSmoothTerrain(float intensity); //Normalized between 0 and 1;

        void RumbleOnRoughTerrain(float intensity); //Normalized between 0 and 1;

        void RumbleOnStallSituation();

        void RumbleOnIgnitionSituation(float intensity);

        void RumbleBrakePedal(float intensity); //Normalized between 0 and 1;

        void StopRumbling();

        void LockGearbox(bool isLocked);
        void LockSteering(bool isLocked);

        /// <summary>
        /// Writes a single value to one BabelSignal.
        /// </summary>
        void WriteValue(BabelSignal signal, float value);
    }
}
