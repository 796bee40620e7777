/*
 * Records snowplow blade transforms. Init gathers the blade parts from the SnowPlowDescriptor and
 * WriteDefaultData stores their count. Whenever any part has moved, DoRecord writes a fresh
 * snapshot of every part's position and rotation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplaySnowplowBladesRecorder : ReplayBaseRecorder
    {
        ReplayMultipleTransformData data;
        ReplayMultipleTransformData lastCompared;
        List<Transform> bladeComponents = new List<Transform>();

        public override RecorderID ID
        {
            get { return RecorderID.SNOWPLOW_BLADES; }
        }

        protected override void Init()
        {
            SnowPlowDescriptor descriptor = GetComponent<SnowPlowDescriptor>();
            // Order is left rotate, right rotate, then lift, the same order the player rebuilds
            // and indexes by.
            foreach (SnowPlowDescriptor.AnimComponent component in descriptor.snowplowContainer.RotateLeftBladeContainer)
                bladeComponents.Add(component.Component.transform);
            foreach (SnowPlowDescriptor.AnimComponent component in descriptor.snowplowContainer.RotateRightBladeContainer)
                bladeComponents.Add(component.Component.transform);
            foreach (SnowPlowDescriptor.AnimComponent component in descriptor.snowplowContainer.LiftBladeContainer)
                bladeComponents.Add(component.Component.transform);
            data = new ReplayMultipleTransformData(bladeComponents);
            lastCompared = new ReplayMultipleTransformData(bladeComponents);
        }

        protected override void WriteDefaultData()
        {
            // The player reads this short back as the number of transforms per frame.
            Writer.Write((short)bladeComponents.Count);
        }

        protected override void DoRecord()
        {
            data = new ReplayMultipleTransformData(bladeComponents);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // A single moved part triggers a full snapshot of every part.
            return ReplayUtils.AnyHasMoved(bladeComponents);
        }

        public override bool ShouldAddRecorder()
        {
            // Attached only where a SnowPlowDescriptor exists, which Init also depends on.
            return ObjectUtil.IsNotNull(GetComponent<SnowPlowDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // Overrides the base Rate and memory reservation for this recorder.
            Rate = 6;
            MemoryReservationInKiloBytes = 500;
        }
    }
}
