// Stand-in for Unity's UnityEngine.Rigidbody: no simulation. Its settings and velocity are plain data read
// back; added forces are summed (GetAccumulatedForce) and move nothing; MovePosition/MoveRotation place
// the transform at once.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotation = 112
    }

    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 centerOfMass;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        [NonSerialized] private Vector3 m_Force;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => m_Force += force;

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => m_Force += force;

        /// <summary>The sum of the forces added so far (nothing applies them).</summary>
        public Vector3 GetAccumulatedForce() => m_Force;

        /// <summary>No interpolation over a physics step: the body's transform is placed at once.</summary>
        public void MovePosition(Vector3 position) => transform.position = position;

        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        /// <summary>Nothing simulates the body, so there is nothing to put to sleep.</summary>
        public void Sleep() { }
    }
}
