/*
 * Tracks whether the vehicle is under a ceiling as a two-state toggle. State starts at Out, and
 * each OnTunnel call flips between In and Out, then raises onCeilingChanged with the new IsIn
 * value.
 */
using System;
using UnityEngine;

namespace Perception.Sensor
{
    [Serializable]
    public class CeilingSensor : SensorBase
    {
        public event Action<bool> onCeilingChanged;

        public enum State
        {
            In,
            Out
        }

        private State state = State.Out;

        public bool IsIn { get { return state == State.In; } }
        public bool IsOut { get { return state == State.Out; } }

        public void OnTunnel()
        {
            if (state == State.In)
            {
                state = State.Out;
            }
            else if (state == State.Out)
            {
                state = State.In;
            }
            // Raised after the flip, so handlers receive and read the new state.
            onCeilingChanged?.Invoke(IsIn);
        }

        public override void Update()
        {
        }

        public override void FinalizeInScene()
        {
        }
    }
}
