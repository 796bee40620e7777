/*
 * Fall-off contract: trigger FallOff or GetUp, read IsFallOff, and listen for both transitions.
 */
using System;

namespace VehicleDynamics
{
    public interface IFallOff
    {
        bool IsFallOff { get; }

        event Action OnFallOff;

        event Action OnGetUp;

        void FallOff();

        void GetUp();
    }
}
