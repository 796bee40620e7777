using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Puts the sections of the vehicle's bellows at their recorded positions and rotations.
    /// </summary>
    public class ReplayUserVehicleBellowPlayer : ReplayPartsPlayer
    {
        /// <summary>
        /// The bellows' sections: the direct children of the model's "root", as the network sync
        /// takes them.
        /// </summary>
        public static List<Transform> Parts(GameObject go)
        {
            List<Transform> result = new List<Transform>();
            foreach (Transform part in TransformUtils.FindChildByName(go.transform, "root"))
            {
                result.Add(part);
            }
            return result;
        }

        public override void InitPlayer()
        {
            parts = Parts(gameObject);
        }
    }
}
