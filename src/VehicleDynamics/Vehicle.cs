using System;
using System.Linq;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The dynamics of one vehicle part over the physics package's VehicleBase. Its interior
    /// components (engine, wheels, sensors...) are the components below it; SetVehiclePhysics hands
    /// the VehicleBase to those that rely on it and the vehicle to the IVehicleReliant ones. It is
    /// also its own rigidbody and transform: the speed, pose and collisions of its VehicleBase.
    /// </summary>
    public class Vehicle : MonoBehaviour, IVehicle, IVehicleRigidbody, IVehicleTransform
    {
        /// <summary>
        /// Top speed the vehicle is built for.
        /// </summary>
        public float maxSpeedInKilometersPerHour = 90f;

        /// <summary>
        /// Deceleration of a full brake, in m/s², for the theoretical braking distance.
        /// </summary>
        public float brakingDecelerationInMeterPerSecond2 = 7f;

        private VehicleBase vehicleBase;

        public VehicleBase VehicleBase
        {
            get { return vehicleBase; }
        }

        public IVehicleTransform VehicleTransform
        {
            get { return GetInteriorComponent<IVehicleTransform>(); }
        }

        public IVehicleRigidbody VehicleRigidbody
        {
            get { return GetInteriorComponent<IVehicleRigidbody>(); }
        }

        public IVehicleSizeQuery VehicleSizeQuery
        {
            get { return GetInteriorComponent<IVehicleSizeQuery>(); }
        }

        public IWheels Wheels
        {
            get { return GetInteriorComponent<IWheels>(); }
        }

        public event Action<CollisionData> OnVehicleCollision;

        public Vector3 Position
        {
            get { return vehicleBase.transform.position; }
        }

        public Vector3 Forward
        {
            get { return vehicleBase.transform.forward; }
        }

        public Vector3 Up
        {
            get { return vehicleBase.transform.up; }
        }

        public float SpeedInMeterPerSecond()
        {
            return vehicleBase != null ? vehicleBase.speed : 0f;
        }

        public float SpeedInKilometersPerHour()
        {
            return SpeedInMeterPerSecond() * 3.6f;
        }

        public void Initialize()
        {
        }

        public void Deinitialize()
        {
        }

        /// <summary>
        /// Ready once it has a VehicleBase that has set itself up.
        /// </summary>
        public bool IsReady()
        {
            return vehicleBase != null && vehicleBase.initialized;
        }

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicleBase = vehiclebase;
            if (vehiclebase != null)
            {
                // The collisions reach the physics body, which has the rigidbody.
                vehiclebase.gameObject.AddComponent<RigidBodyObservable>().OnCollisionEnterObserver += OnCollision;
            }
            foreach (var reliant in GetComponentsInChildren<IVehiclePhysicsReliant>().Where(reliant => !ReferenceEquals(reliant, this)))
            {
                reliant.SetVehiclePhysics(vehiclebase);
            }
            foreach (var reliant in GetComponentsInChildren<IVehicleReliant>())
            {
                reliant.SetVehicle(this);
            }
        }

        private void OnCollision(Collision collision)
        {
            if (OnVehicleCollision != null)
            {
                OnVehicleCollision(new CollisionData { LastContactedCollider = collision.collider });
            }
        }

        /// <summary>
        /// v² / (2 a) at the current speed, e.g. 20 m/s with 7 m/s² gives about 28.6 m.
        /// </summary>
        public float TheoricalBrakingDistanceInMeters()
        {
            float speed = vehicleBase != null ? vehicleBase.speed : 0f;
            return speed * speed / (2f * brakingDecelerationInMeterPerSecond2);
        }

        public float MaxSpeedInKilometersPerHour()
        {
            return maxSpeedInKilometersPerHour;
        }

        public T GetInteriorComponent<T>()
        {
            return GetComponentInChildren<T>();
        }

        public bool HasInteriorComponent<T>()
        {
            return GetInteriorComponent<T>() != null;
        }

        public bool TryGetInteriorComponent<T>(out T component)
        {
            component = GetInteriorComponent<T>();
            return component != null;
        }
    }
}
