/*
 * Salt spreader contract: an on/off state with a change event, a float input, and the spread rate
 * and accumulated total.
 */
using System;

namespace VehicleDynamics
{
    public interface ISaltSpreader
    {
        float Input { get; }

        bool IsOn { get; }

        float SpreadRate { get; }

        float SpreadAccumulated { get; }

        event Action OnChangeSaltSpreaderStatus;

        void SetOn(bool isOn);

        void SetSaltSpreaderInput(float input);


    }
}
