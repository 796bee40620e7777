using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Data of the loaded scenery. The camera settings, when set, replace the PI and PO external
    /// camera settings of the camera service for this scenery.
    /// </summary>
    public class SceneryData : MonoBehaviour
    {
        public LogicCameraSetting PICameraSetting;

        public LogicCameraSetting POCameraSetting;

        /// <summary>
        /// Centre of the scenery on the ground and half its width: the minimap drags within it.
        /// </summary>
        public Vector3 SceneryCentre;

        public float SceneryRadius;
    }
}
