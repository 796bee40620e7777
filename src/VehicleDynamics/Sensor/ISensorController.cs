using UnityEngine;

namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// What the vehicle's sensors measure, raw and normalised (0..1, or -1..1 per axis for the
    /// vectors), for the force feedback, the motion platform and the rules that read them.
    /// </summary>
    public interface ISensorController
    {
        Vector3 AccelerationRaw { get; }
        Vector3 AccelerationNormalized { get; }

        Vector3 RotationRaw { get; }
        Vector3 RotationNormalized { get; }

        float SelfAlignmentTorqueNormalized { get; }

        float EngineVibrationRaw { get; }
        float EngineVibrationNormalized { get; }
        float GroundVibrationNormalized { get; }
        float AbsVibrationNormalized { get; }

        float SpeedNormalized { get; }

        bool IsSuspensionStable { get; }

        LaneDepartureStatus LaneDepartureWarningStatus { get; }
        CollisionWarningStatus FrontCollisionWarningStatus { get; }
        CollisionWarningStatus RearCollisionWarningStatus { get; }
    }
}
