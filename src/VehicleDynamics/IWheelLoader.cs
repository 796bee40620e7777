/*
 * Wheel loader contract: boom and bucket inputs and positions, plus boom, bucket and steering
 * local rotations.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IWheelLoader
    {
        Quaternion BoomLocalRotation { get; }

        Quaternion BucketLocalRotation { get; }

        Quaternion SteeringLocalRotation { get; }

        float BoomPosition { get; }

        float BucketPosition { get; }

        void SetBoomInput(float input);

        void SetBucketInput(float input);
    }
}
