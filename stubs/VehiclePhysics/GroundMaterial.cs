// Stand-in for Vehicle Physics Pro's VehiclePhysics.GroundMaterial: a kind of ground - its physic
// material and the grip wheels get on it; plain data.
using System;
using UnityEngine;

namespace VehiclePhysics
{
    [Serializable]
    public class GroundMaterial
    {
        public PhysicMaterial physicMaterial;
        /// <summary>Grip factor (1: the tyre's own grip).</summary>
        public float grip = 1f;
    }
}
