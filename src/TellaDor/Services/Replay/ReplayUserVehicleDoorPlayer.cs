using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Puts the vehicle's door leaves at their recorded positions and rotations. The doors'
    /// animators are switched off, as the network sync does on the machines that do not drive the
    /// doors, so they do not move the leaves themselves.
    /// </summary>
    public class ReplayUserVehicleDoorPlayer : ReplayPartsPlayer
    {
        /// <summary>
        /// The door leaves: below each door's animator, the objects whose name contains "Door_0",
        /// in hierarchy order.
        /// </summary>
        public static List<Transform> Parts(GameObject go)
        {
            List<Transform> result = new List<Transform>();
            foreach (DoorsHandler.DoorDescriptor door in go.GetComponent<DoorsHandler>().doorsDescritors)
            {
                foreach (Transform child in door.animator.GetComponentsInChildren<Transform>(true))
                {
                    if (child != door.animator.transform && child.name.Contains("Door_0"))
                        result.Add(child);
                }
            }
            return result;
        }

        public override void InitPlayer()
        {
            parts = Parts(gameObject);
            foreach (DoorsHandler.DoorDescriptor door in GetComponent<DoorsHandler>().doorsDescritors)
            {
                door.animator.enabled = false;
            }
        }
    }
}
