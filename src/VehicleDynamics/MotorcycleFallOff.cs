using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The motorcycle rider's fall: FallOff throws the rider off and GetUp puts the rider back on,
    /// each told by its event when the state changes.
    /// </summary>
    public class MotorcycleFallOff : MonoBehaviour, IFallOff
    {
        public bool IsFallOff { get; private set; }

        public event Action OnFallOff;

        public event Action OnGetUp;

        public void FallOff()
        {
            if (IsFallOff)
            {
                return;
            }
            IsFallOff = true;
            if (OnFallOff != null)
            {
                OnFallOff();
            }
        }

        public void GetUp()
        {
            if (!IsFallOff)
            {
                return;
            }
            IsFallOff = false;
            if (OnGetUp != null)
            {
                OnGetUp();
            }
        }
    }
}
