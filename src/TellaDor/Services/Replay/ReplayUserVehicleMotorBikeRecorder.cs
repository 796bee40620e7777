/*
 * Records the handlebar's local rotation only when it differs from the last one written.
 * HasToRecord samples into currentRotation, and DoRecord then writes that sample and keeps it as
 * rotation for the next comparison, so HasToRecord must run before each DoRecord.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the local rotation of a motorbike's handlebar (its steering) when it turns.
    /// </summary>
    public class ReplayUserVehicleMotorBikeRecorder : ReplayBaseRecorder
    {
        Transform handlebar;
        ReplayRotationData rotation;
        ReplayRotationData currentRotation;

        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_HANDLEBAR; }
        }

        protected override void Init()
        {
            handlebar = GetComponent<HandlebarDescriptor>().handlebar;
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            rotation = currentRotation;
            rotation.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentRotation = new ReplayRotationData(handlebar);
            // The first check always records, since nothing has been written yet.
            return ObjectUtil.IsNull(rotation) || !currentRotation.Equals(rotation);
        }

        public override bool ShouldAddRecorder()
        {
            HandlebarDescriptor descriptor = GetComponent<HandlebarDescriptor>();
            // The recorder is added only where both the descriptor and its handlebar exist, which
            // Init relies on.
            return ObjectUtil.IsNotNull(descriptor) && ObjectUtil.IsNotNull(descriptor.handlebar);
        }
    }
}
