using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// One hydraulic joint of a machine (a boom, a stick, a bucket, a dump body): its lever input
    /// (-1..1) moves its position (0 at minAngle, 1 at maxAngle) at up to speed per second, and
    /// its local rotation turns about the local x axis between the two angles.
    /// </summary>
    [Serializable]
    public class MachineryJoint
    {
        public float speed = 0.25f;
        public float minAngle;
        public float maxAngle = 45f;
        [Range(0f, 1f)] public float position;

        private float input;

        public float Position
        {
            get { return position; }
        }

        public Quaternion LocalRotation
        {
            get { return Quaternion.Euler(Mathf.Lerp(minAngle, maxAngle, position), 0f, 0f); }
        }

        public void SetInput(float value)
        {
            input = Mathf.Clamp(value, -1f, 1f);
        }

        public void Move(float deltaTime)
        {
            position = Mathf.Clamp01(position + input * speed * deltaTime);
        }
    }
}
