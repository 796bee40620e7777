using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Base of the recorders of a vehicle's switched parts (lights, optional parts): records which
    /// of them are on when one of them changes. Each recorder sets the parts in Init from its
    /// player's list.
    /// </summary>
    public abstract class ReplayFlagsRecorder<TPart> : ReplayBaseRecorder
    {
        /// <summary>
        /// The order of the parts is the layout of every entry; the player takes them in the same
        /// order.
        /// </summary>
        protected List<TPart> parts = new List<TPart>();
        ReplayMultipleBoolData status;
        ReplayMultipleBoolData currentStatus;

        protected abstract bool IsOn(TPart part);

        protected override void WriteDefaultData()
        {
            Writer.Write((short)parts.Count);
        }

        protected override void DoRecord()
        {
            status = currentStatus;
            status.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentStatus = new ReplayMultipleBoolData(parts.Select(IsOn).ToList());
            return ObjectUtil.IsNull(status) || !currentStatus.Equals(status);
        }
    }
}
