/*
 * Forklift fork contract with float inputs for lift, tilt, side shift and forward shift, each with
 * a state read-back. It also exposes a tines light flag, an out-of-frustum event, the fork and
 * visual transforms and the pallet controller.
 */
using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// Members take implicit values, UP 0 through PITCH_DOWN 5. GetMovement returns one of them.
    /// </summary>
    public enum Movement { UP, DOWN, L, R, PITCH_UP, PITCH_DOWN};

    public interface IFork
    {
        float LiftInCm { get; }

        float Lift { get; }

        float Tilt { get; }

        float SideShift { get; }

        float ForwardShift { get; }

        bool IsLifting { get; }

        bool IsTitling { get; }

        bool IsSideShifting { get; }

        bool IsForwardShifting { get; }

        bool TinesLights { get; }

        bool IsMoving();

        Movement GetMovement();

        void SetLiftInput(float liftInput);

        void SetTiltInput(float tiltInput);

        void SetSideShifter(float sideShifterInput);

        void SetForwardShifter(float forwardShifterInput);

        void SetTinesPoint(bool tinesPointsInput);

        event Action OnOutOfFrustum;

        Transform GetVisual();

        Transform GetFork();

        ForkPalletController GetPalletController();

        void SetModelTransform(Vector3 pos, Quaternion rot, Transform t);
    }
}
