using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Data of the loaded scenery. The camera settings, when set, replace the PI and PO external
    /// camera settings of the camera service for this scenery. The traffic spawner is the
    /// scenery's own (with its lane network); unused traffic cars and crossing entities are parked
    /// at unusedAssetsPosition; allowedGrounds are the ground materials of the scenery's roads.
    /// </summary>
    public class SceneryData : MonoBehaviour
    {
        public LogicCameraSetting PICameraSetting;

        public LogicCameraSetting POCameraSetting;

        public SMKTrafficSpawner trafficSpawner;

        public Vector3 unusedAssetsPosition;

        public PhysicMaterial[] allowedGrounds;
    }
}
