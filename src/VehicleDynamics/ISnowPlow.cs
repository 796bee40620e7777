/*
 * Snow plow contract covering type, position and heading, and two blades. It also covers lift
 * input and state, floating mode, force and drag, snow height, a salt spreader, hydraulic failure
 * and a blade control switch.
 */
using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// Wedge is 0 and Plow is 1.
    /// </summary>
    public enum SnowPlowType
    {
        Wedge,
        Plow
    }

    public interface ISnowPlow
    {
        SnowPlowType Type { get; }

        Vector3 Position { get; }

        Vector3 Forward { get; }

        IBlade LeftBlade { get; }

        IBlade RightBlade { get; }

        float LiftInput { get; }

        float LiftPercentage { get; }

        float LiftSpeed { get; }

        float Lift { get; }

        float LiftFromMinimum { get; }

        float Range { get; }

        void SetFloatingMode(bool isInFloatingMode);

        bool IsInFloatingMode { get; }

        float Force { get; }

        float DragCoefficient { get; }

        void SetSnowHeight(float snowHeight);

        ISaltSpreader SaltSpreader { get; }

        void SetLiftInput(float lift);

        /// <summary>
        /// Each blade gets its own turn input, left first, then right.
        /// </summary>
        void SetTurnInput(float left, float right);
        void SetHydraulicFailure(bool isFailure);
        bool IsHydraulicFailure { get; }
        void EnableBladeControl(bool bladeControlEnabled);
        bool BladeControlEnabled { get; }
        bool IsSnowPlowUp { get; }
    }

}
