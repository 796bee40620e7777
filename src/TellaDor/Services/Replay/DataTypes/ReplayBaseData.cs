/*
 * Base for every replay sample type. Each subclass writes and reads its own binary layout and
 * defines value equality. A subclass may also blend two samples; the default Interpolate returns
 * baseData unchanged.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public abstract class ReplayBaseData
    {
        public abstract void Read(BinaryReader reader);
        public abstract void Write(BinaryWriter writer);
        public abstract void Clear();
        public abstract override bool Equals(object obj);

        public virtual ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time) { return baseData; }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

    }
}
