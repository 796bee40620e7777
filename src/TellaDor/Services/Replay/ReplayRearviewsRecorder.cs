/*
 * Turns rearview switch events from the rearview service into queued action records. Each handler
 * enqueues its action followed by None, HasToRecord reports pending entries, and DoRecord writes
 * one entry per call, so one switch takes two recordings to flush. Handlers are attached in Init
 * and detached in Dispose.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayRearviewsRecorder : ReplayBaseRecorder
    {
        [Inject]
        IRearviewService rearviewService;
        Queue<ReplayEnumData> statusToSave = new Queue<ReplayEnumData>();

        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_REARVIEWS; }
        }

        protected override void Init()
        {
            rearviewService.OnRightSwitched += OnRight;
            rearviewService.OnLeftSwitched += OnLeft;
            
            // Starts the queue with None, None, so the first two recordings carry no action.
            SaveStatus(ReplayRearviewsCommon.RearviewActions.None);
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            // Relies on HasToRecord having returned true first, since Queue.Dequeue throws on an
            // empty queue.
            statusToSave.Dequeue().Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return statusToSave.Count > 0;
        }

        protected override void Dispose()
        {
            rearviewService.OnRightSwitched -= OnRight;
            rearviewService.OnLeftSwitched -= OnLeft;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        void OnRight(bool on)
        {
            SaveStatus(on ? ReplayRearviewsCommon.RearviewActions.RightOn : ReplayRearviewsCommon.RearviewActions.RightOff);
        }

        void OnLeft(bool on)
        {
            SaveStatus(on ? ReplayRearviewsCommon.RearviewActions.LeftOn : ReplayRearviewsCommon.RearviewActions.LeftOff);
        }

        /// <summary>
        /// Example: the left rearview switching on enqueues LeftOn, then None.
        /// </summary>
        void SaveStatus(ReplayRearviewsCommon.RearviewActions action)
        {
            statusToSave.Enqueue(new ReplayEnumData((short)action));
            statusToSave.Enqueue(new ReplayEnumData((short)ReplayRearviewsCommon.RearviewActions.None));
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 15;
        }
    }
}
