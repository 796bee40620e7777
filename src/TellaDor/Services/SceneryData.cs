using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Data of the loaded scenery. The camera settings, when set, replace the PI and PO external
    /// camera settings of the camera service for this scenery. The traffic spawner is the
    /// scenery's own (with its lane network).
    /// </summary>
    public class SceneryData : MonoBehaviour
    {
        public LogicCameraSetting PICameraSetting;

        public LogicCameraSetting POCameraSetting;

        public SMKTrafficSpawner trafficSpawner;

        /// <summary>
        /// Where the scenery's assets out of use (traffic, crossing entities) are parked.
        /// </summary>
        public Vector3 unusedAssetsPosition;

        /// <summary>
        /// The infractions that do not apply in this scenery (none when null or empty).
        /// </summary>
        public Infraction.InfractionFilter InfractionFilter;

        /// <summary>
        /// The ground materials a vehicle may drive on here without being off road.
        /// </summary>
        public PhysicMaterial[] allowedGrounds;

        /// <summary>
        /// Centre of the scenery on the ground and half its width: the minimap drags within it.
        /// </summary>
        public Vector3 SceneryCentre;

        public float SceneryRadius;
    }
}
