using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// A dumper's body: the dump lever raises (positive) or lowers (negative) it about its hinge
    /// (0 down, 1 fully tipped; the angles negative to tip it backwards).
    /// </summary>
    public class Dumper : MonoBehaviour, IDumper
    {
        [SerializeField] private MachineryJoint dump = new MachineryJoint { speed = 0.2f, minAngle = 0f, maxAngle = -50f };

        public Quaternion DumpLocalRotation
        {
            get { return dump.LocalRotation; }
        }

        public float DumpPosition
        {
            get { return dump.Position; }
        }

        public void SetDumpInput(float input)
        {
            dump.SetInput(input);
        }

        private void Update()
        {
            dump.Move(Time.deltaTime);
        }
    }
}
