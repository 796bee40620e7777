// Stand-in for Vehicle Physics Pro's VehiclePhysics.VehicleBase: the vehicle's data bus (int values by
// channel and id, data.Get/data.Set), its wheels' states (one per VPWheelCollider below it, found on
// Awake), its rigidbody, speed, and the VehicleBehaviours it updates every physics step. Plain: no
// physics - speed and the wheel states are data holders whose setters are read back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VehiclePhysics
{
    public abstract class VehicleBase : MonoBehaviour
    {
        public enum WheelPos
        {
            Default,
        }

        /// <summary>State of one wheel.</summary>
        public class WheelState
        {
            public VPWheelCollider wheelCol;
            public bool grounded;
            /// <summary>Material of the ground under the wheel, if known.</summary>
            public GroundMaterial groundMaterial;
            /// <summary>0 (extended) to 1 (compressed).</summary>
            public float suspensionCompression;
        }

        /// <summary>When the vehicle may go to sleep.</summary>
        [Serializable]
        public class VehicleSleepCriteria
        {
        }

        public readonly DataBus data = new DataBus();
        /// <summary>Forward speed (m/s).</summary>
        [NonSerialized] public float speed;
        [NonSerialized] public bool initialized;
        [NonSerialized] public WheelState[] wheelState = new WheelState[0];

        private readonly List<VehicleBehaviour> _behaviours = new List<VehicleBehaviour>();
        private Rigidbody _rigidbody;

        public int wheelCount => wheelState.Length;

        public Rigidbody cachedRigidbody
        {
            get
            {
                if (_rigidbody == null) _rigidbody = GetComponent<Rigidbody>();
                return _rigidbody;
            }
        }

        protected virtual void Awake()
        {
            VPWheelCollider[] wheels = GetComponentsInChildren<VPWheelCollider>(true);
            wheelState = new WheelState[wheels.Length];
            for (int i = 0; i < wheels.Length; i++) wheelState[i] = new WheelState { wheelCol = wheels[i] };
            initialized = true;
        }

        /// <summary>Runs the vehicle's behaviours.</summary>
        protected virtual void FixedUpdate()
        {
            foreach (VehicleBehaviour behaviour in _behaviours.ToArray())
            {
                if (behaviour != null && behaviour.isActiveAndEnabled) behaviour.UpdateVehicle();
            }
        }

        internal void Register(VehicleBehaviour behaviour)
        {
            if (!_behaviours.Contains(behaviour)) _behaviours.Add(behaviour);
        }

        internal void Unregister(VehicleBehaviour behaviour) => _behaviours.Remove(behaviour);
    }
}
