/*
 * Records the rotation of objects that carry a CameraPivotDescritor. On each check, HasToRecord
 * captures the current rotation and compares it with the last written one. DoRecord then writes
 * that captured value and keeps it for the next comparison.
 */
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the camera pivot's local rotation (the driver's head on its joint) when it turns.
    /// </summary>
    public class ReplayCameraPivotRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// The last rotation written; it is null until the first write, so the first check always
        /// records.
        /// </summary>
        ReplayRotationData rotation;
        ReplayRotationData currentRotation;

        public override RecorderID ID
        {
            get { return RecorderID.CAMERAPIVOT; }
        }

        protected override void Init() { }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            // Writes the value HasToRecord captured, so DoRecord must follow a HasToRecord call.
            rotation = currentRotation;
            rotation.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentRotation = new ReplayRotationData(transform);
            return ObjectUtil.IsNull(rotation) || !currentRotation.Equals(rotation);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<CameraPivotDescritor>());
        }
    }
}
