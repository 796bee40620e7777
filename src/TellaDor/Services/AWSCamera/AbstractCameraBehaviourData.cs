using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Settings asset of one camera behaviour. The camera service hands a copy of it, with the
    /// target and the pivot filled in, to the logic camera, whose FSM state reads it.
    /// </summary>
    public abstract class AbstractCameraBehaviourData : ScriptableObject, ICameraBehaviourData
    {
        [SerializeField]
        private string _id;
        [SerializeField]
        private CAMERA_BEHAVIOUR _behaviour;
        [SerializeField]
        private PIVOT_TYPE _pivotType;

        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public CAMERA_BEHAVIOUR Behaviour
        {
            get { return _behaviour; }
            set { _behaviour = value; }
        }

        public GameObject Target { get; set; }

        public PIVOT_TYPE PivotType
        {
            get { return _pivotType; }
            set { _pivotType = value; }
        }

        public Pivot Pivot { get; set; }

        /// <summary>
        /// A copy of the first settings asset of the behaviour, with the target and the pivot set;
        /// null when none is of that behaviour. Each camera gets its own copy, so two cameras with
        /// the same behaviour keep their own targets.
        /// </summary>
        public static ICameraBehaviourData CreateFor(AbstractCameraBehaviourData[] behavioursData, CAMERA_BEHAVIOUR behaviour, GameObject target, Pivot pivot)
        {
            foreach (AbstractCameraBehaviourData data in behavioursData)
            {
                if (data.Behaviour != behaviour)
                    continue;

                AbstractCameraBehaviourData result = Instantiate(data);
                result.Target = target;
                result.Pivot = pivot;
                return result;
            }
            return null;
        }
    }
}
