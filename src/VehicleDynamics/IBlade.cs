/*
 * Read-only view of one snow plow blade: its turn input, speed and angle, its range, the area and
 * height it affects, its snow removal rate and running total, its throwing distance, and its local
 * bounds and limit point.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IBlade
    {
        float TurnInput { get; }

        float TurnPercentage { get; }

        float TurnSpeed { get; }

        float Turn { get; }

        float TurnFromMinimum { get; }

        float Range { get; }

        float AffectedArea { get; }

        float AffectedHeight { get; }

        float RemovingRate { get; }

        float SnowRemovedAccumulated { get; }

        float ThrowingDistance { get; }

        Bounds LocalBounds { get; }

        Vector3 LimitPosition { get; }
    }
}
