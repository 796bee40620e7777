/*
 * Drives an excavator's swing and three arm joints from lever inputs. The Set methods only store
 * inputs. Each Update advances the swing angle and moves the joints by the frame time, and the
 * rotation properties hand out the results for others to apply.
 */
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// An excavator's arm: the swing turns the upper structure round without end at up to
    /// swingSpeed degrees per second; the boom, stick and bucket are joints moved by their levers
    /// between their angles.
    /// </summary>
    public class Excavator : MonoBehaviour, IExcavator
    {
        [SerializeField] private float swingSpeed = 30f;
        [SerializeField] private MachineryJoint boom = new MachineryJoint { minAngle = 20f, maxAngle = -40f };
        [SerializeField] private MachineryJoint stick = new MachineryJoint { minAngle = -30f, maxAngle = 80f };
        [SerializeField] private MachineryJoint bucket = new MachineryJoint { speed = 0.4f, minAngle = -40f, maxAngle = 120f };
        /// <summary>
        /// Carried across calls: MachineryBucket.Follow gets the last state with each bucket input,
        /// and its result replaces that state.
        /// </summary>
        private TContainerState bucketState = TContainerState.HOLD;

        private float swingInput;
        private float swingAngle;

        public void SetSwingInput(float input)
        {
            // Inputs past ±1, such as 2, act as full lever.
            swingInput = Mathf.Clamp(input, -1f, 1f);
        }

        public void SetBoomInput(float input)
        {
            boom.SetInput(input);
        }

        public void SetStickInput(float input)
        {
            stick.SetInput(input);
        }

        public void SetBucketInput(float input)
        {
            bucket.SetInput(input);
            bucketState = MachineryBucket.Follow(this, input, bucketState);
        }

        public float BoomPosition
        {
            get { return boom.Position; }
        }

        public float StickPosition
        {
            get { return stick.Position; }
        }

        public float BucketPosition
        {
            get { return bucket.Position; }
        }

        public Quaternion SwingLocalRotation
        {
            // A turn about the local up axis only.
            get { return Quaternion.Euler(0f, swingAngle, 0f); }
        }

        public Quaternion BoomLocalRotation
        {
            get { return boom.LocalRotation; }
        }

        public Quaternion StickLocalRotation
        {
            get { return stick.LocalRotation; }
        }

        public Quaternion BucketLocalRotation
        {
            get { return bucket.LocalRotation; }
        }

        private void Update()
        {
            // Repeat keeps the angle in [0, 360). At 350° with input 1, speed 30 and a 0.5 s
            // frame, the sum is 365, which wraps to 5.
            swingAngle = Mathf.Repeat(swingAngle + swingInput * swingSpeed * Time.deltaTime, 360f);
            boom.Move(Time.deltaTime);
            stick.Move(Time.deltaTime);
            bucket.Move(Time.deltaTime);
        }
    }
}
