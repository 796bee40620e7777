using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// The far and near precipitation cones (in that order) around a logic camera; the cones
    /// follow the camera's position.
    /// </summary>
    public class EnvironmentEffectsCone : MonoBehaviour
    {
        public List<GameObject> ConeObjects = new List<GameObject>();

        public LogicCamera LogicCamera { get; set; }

        /// <summary>
        /// Puts the cone and its cone objects on the layer, so only the cameras rendering that
        /// layer show them.
        /// </summary>
        public void SetLayerCone(int layer)
        {
            gameObject.layer = layer;
            foreach (GameObject cone in ConeObjects)
            {
                cone.layer = layer;
            }
        }

        private void LateUpdate()
        {
            if (LogicCamera != null)
                transform.position = LogicCamera.transform.position;
        }
    }
}
