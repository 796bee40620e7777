/*
 * Excavator contract with one float input each for swing, boom, stick and bucket. Positions are
 * read back for the last three, and local rotations for all four.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IExcavator
    {
        void SetSwingInput(float input);

        void SetBoomInput(float input);

        void SetStickInput(float input);

        void SetBucketInput(float input);

        float BoomPosition { get; }

        float StickPosition { get; }

        float BucketPosition { get; }

        Quaternion SwingLocalRotation { get; }

        Quaternion BoomLocalRotation { get; }

        Quaternion StickLocalRotation { get; }

        Quaternion BucketLocalRotation { get; }
    }    
}
