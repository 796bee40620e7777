using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Puts the vehicle's wheels at their recorded positions and rotations.
    /// </summary>
    public class ReplayUserVehicleWheelPlayer : ReplayPartsPlayer
    {
        /// <summary>
        /// The wheels by axle, as the wheels descriptor lists them.
        /// </summary>
        public static List<Transform> Parts(GameObject go)
        {
            return go.GetComponent<WheelsDescriptor>().GetAllTransformWheels().ToList();
        }

        public override void InitPlayer()
        {
            parts = Parts(gameObject);
        }
    }
}
