/*
 * Tipping body contract: set a dump input, then read back its position and local rotation.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IDumper
    {
        Quaternion DumpLocalRotation { get; }

        float DumpPosition { get; }

        void SetDumpInput(float input);
    }
}
