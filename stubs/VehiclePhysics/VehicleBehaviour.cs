// Stand-in for Vehicle Physics Pro's VehiclePhysics.VehicleBehaviour: a part of a vehicle that its
// VehicleBase (on this object or a parent) updates every physics step through UpdateVehicle while the
// part is enabled.
using UnityEngine;

namespace VehiclePhysics
{
    public class VehicleBehaviour : MonoBehaviour
    {
        public VehicleBase vehicle { get; private set; }

        protected virtual void OnEnable()
        {
            vehicle = GetComponentInParent<VehicleBase>();
            if (vehicle != null) vehicle.Register(this);
        }

        protected virtual void OnDisable()
        {
            if (vehicle != null) vehicle.Unregister(this);
        }

        public virtual void UpdateVehicle()
        {
        }
    }
}
