using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Shows and hides the vehicle's optional parts as recorded.
    /// </summary>
    public class ReplayUserVehicleOptionalGoPlayer : ReplayFlagsPlayer<GameObject>
    {
        /// <summary>
        /// The optional parts of every descriptor on the object, in the order recorder and player
        /// both use.
        /// </summary>
        public static List<GameObject> OptionalGameObjects(GameObject go)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (OptionalGameObjectsDescriptor descriptor in go.GetComponents<OptionalGameObjectsDescriptor>())
            {
                result.AddRange(descriptor.optionalGameObjects);
            }
            return result;
        }

        public override void InitPlayer()
        {
            parts = OptionalGameObjects(gameObject);
        }

        protected override void Switch(GameObject part, bool on)
        {
            part.SetActive(on);
        }
    }
}
