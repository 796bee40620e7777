using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Base of the players of a vehicle's switched parts (lights, optional parts): switches them as
    /// recorded. Each player sets the parts in InitPlayer, in the order its recorder takes them.
    /// </summary>
    public abstract class ReplayFlagsPlayer<TPart> : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        protected List<TPart> parts = new List<TPart>();
        int length;

        protected abstract void Switch(TPart part, bool on);

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        protected override ReplayMultipleBoolData NewData()
        {
            return new ReplayMultipleBoolData(length);
        }

        public override void Play(int index)
        {
            ReplayMultipleBoolData data = RecordData.Get(index);
            for (int i = 0; i < length && i < parts.Count; i++)
            {
                Switch(parts[i], data.Status[i]);
            }
        }
    }
}
