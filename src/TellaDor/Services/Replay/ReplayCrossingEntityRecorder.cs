using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records whether a crossing pedestrian or vehicle has been stopped (hit by the user vehicle,
    /// which stops its animation) when that changes.
    /// </summary>
    public class ReplayCrossingEntityRecorder : ReplayBaseRecorder
    {
        CrossingEntityMovement movement;
        ReplayBoolData stopped;
        ReplayBoolData currentStopped;

        public override RecorderID ID
        {
            get { return RecorderID.CROSSING_ENTITY_ANIMATOR; }
        }

        protected override void Init()
        {
            movement = GetComponent<CrossingEntityMovement>();
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            stopped = currentStopped;
            stopped.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentStopped = new ReplayBoolData(movement.Stop);
            return ObjectUtil.IsNull(stopped) || !currentStopped.Equals(stopped);
        }

        /// <summary>
        /// Crossing entities with an animator.
        /// </summary>
        public override bool ShouldAddRecorder()
        {
            CrossingEntityMovement crossingEntity = GetComponent<CrossingEntityMovement>();
            return ObjectUtil.IsNotNull(crossingEntity) && ObjectUtil.IsNotNull(GetComponentInChildren<UnityEngine.Animator>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 10;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
