using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The motorcycle's kickstand: down (mounted) or up, as last set; a parked bike starts on it.
    /// </summary>
    public class Kickstand : MonoBehaviour, IKickstand
    {
        [SerializeField] private bool isMounted = true;

        public bool IsMounted { get { return isMounted; } }

        public void Mount(bool isMounted)
        {
            this.isMounted = isMounted;
        }
    }
}
