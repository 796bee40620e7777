using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the positions and rotations of the vehicle's door leaves when one of them has
    /// moved.
    /// </summary>
    public class ReplayUserVehicleDoorRecorder : ReplayBaseRecorder
    {
        List<Transform> parts = new List<Transform>();
        ReplayMultipleTransformData data;

        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_DOOR; }
        }

        /// <summary>
        /// The order of the parts is the layout of every entry; the player takes them in the same
        /// order.
        /// </summary>
        protected override void Init()
        {
            parts = ReplayUserVehicleDoorPlayer.Parts(gameObject);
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

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<DoorsHandler>());
        }
    }
}
