using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Puts the vehicle's wipers at their recorded positions and rotations.
    /// </summary>
    public class ReplayUserVehicleWipersPlayer : ReplayPartsPlayer
    {
        /// <summary>
        /// The wipers as the wiper descriptor lists them.
        /// </summary>
        public static List<Transform> Parts(GameObject go)
        {
            return go.GetComponent<WiperDescriptor>().wipers.Select(w => w.wiper.transform).ToList();
        }

        public override void InitPlayer()
        {
            parts = Parts(gameObject);
        }
    }
}
