using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the positions and rotations of the sections of an articulated vehicle's bellows
    /// when one of them has moved.
    /// </summary>
    public class ReplayUserVehicleBellowRecorder : ReplayBaseRecorder
    {
        List<Transform> parts = new List<Transform>();
        ReplayMultipleTransformData data;

        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_BELLOW; }
        }

        /// <summary>
        /// The order of the parts is the layout of every entry; the player takes them in the same
        /// order.
        /// </summary>
        protected override void Init()
        {
            parts = ReplayUserVehicleBellowPlayer.Parts(gameObject);
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)parts.Count);
        }

        protected override void DoRecord()
        {
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            ReplayMultipleTransformData current = new ReplayMultipleTransformData(parts);
            if (ObjectUtil.IsNotNull(data) && current.Equals(data))
                return false;

            data = current;
            return true;
        }

        /// <summary>
        /// Vehicles with a bellows descriptor and the "root" its sections hang from.
        /// </summary>
        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<BellowsDescriptor>())
                && ObjectUtil.IsNotNull(TransformUtils.FindChildByName(transform, "root"));
        }
    }
}
