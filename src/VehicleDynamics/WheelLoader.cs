using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// A wheel loader's arm: the boom and the bucket are joints moved by their levers; the
    /// articulated frame turns with the driver's steering, read back from the input channel of the
    /// data bus (scaled by 10000), up to maxSteeringAngle either way.
    /// </summary>
    public class WheelLoader : MonoBehaviour, IWheelLoader, IVehiclePhysicsReliant
    {
        [SerializeField] private float maxSteeringAngle = 40f;
        [SerializeField] private MachineryJoint boom = new MachineryJoint { minAngle = 30f, maxAngle = -50f };
        [SerializeField] private MachineryJoint bucket = new MachineryJoint { speed = 0.4f, minAngle = -45f, maxAngle = 60f };
        private TContainerState bucketState = TContainerState.HOLD;

        private VehicleBase vehicle;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
        }

        public Quaternion BoomLocalRotation
        {
            get { return boom.LocalRotation; }
        }

        public Quaternion BucketLocalRotation
        {
            get { return bucket.LocalRotation; }
        }

        public Quaternion SteeringLocalRotation
        {
            get
            {
                float steer = vehicle != null ? Utils.InputAxis(vehicle, Utils.InputSteer) : 0f;
                return Quaternion.Euler(0f, steer * maxSteeringAngle, 0f);
            }
        }

        public float BoomPosition
        {
            get { return boom.Position; }
        }

        public float BucketPosition
        {
            get { return bucket.Position; }
        }

        public void SetBoomInput(float input)
        {
            boom.SetInput(input);
        }

        public void SetBucketInput(float input)
        {
            bucket.SetInput(input);
            bucketState = MachineryBucket.Follow(this, input, bucketState);
        }

        private void Update()
        {
            boom.Move(Time.deltaTime);
            bucket.Move(Time.deltaTime);
        }
    }
}
