using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Base of the recorders of a vehicle's moving parts (wheels, wipers, door leaves, bellows
    /// sections): records their positions and rotations when one of them has moved. Each recorder
    /// sets the parts in Init from its player's list.
    /// </summary>
    public abstract class ReplayPartsRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// The order of the parts is the layout of every entry; the player takes them in the same
        /// order.
        /// </summary>
        protected List<Transform> parts = new List<Transform>();
        ReplayMultipleTransformData data;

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
    }
}
