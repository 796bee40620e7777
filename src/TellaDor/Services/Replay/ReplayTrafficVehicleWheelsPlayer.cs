using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Puts a traffic vehicle's wheels at their recorded positions and rotations.
    /// </summary>
    public class ReplayTrafficVehicleWheelsPlayer : ReplayPartsPlayer
    {
        /// <summary>
        /// The front wheels, then the back ones.
        /// </summary>
        public static List<Transform> Parts(GameObject go)
        {
            SMKTrafficVehicleGraphicsDescriptor descriptor = go.GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
            return descriptor.FrontWheels.Concat(descriptor.BackWheels).ToList();
        }

        public override void InitPlayer()
        {
            parts = Parts(gameObject);
        }
    }
}
