using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records a pedestrian's walk (the speed, turning and direction its controller sets on the
    /// animator) when it changes.
    /// </summary>
    public class ReplayPedestrianAnimationRecorder : ReplayBaseRecorder
    {
        Animator animator;
        ReplayMultipleFloatData walk;
        ReplayMultipleFloatData currentWalk;

        public override RecorderID ID
        {
            get { return RecorderID.PEDESTRIAN_ANIMATION; }
        }

        protected override void Init()
        {
            animator = GetComponent<Animator>();
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            walk = currentWalk;
            walk.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentWalk = ReplayPedestrianAnimationPlayer.Walk(animator);
            return ObjectUtil.IsNull(walk) || !currentWalk.Equals(walk);
        }

        /// <summary>
        /// Pedestrians walked by their controller, with an animator.
        /// </summary>
        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<PedestrianController>()) && ObjectUtil.IsNotNull(GetComponent<Animator>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 6;
        }
    }
}
