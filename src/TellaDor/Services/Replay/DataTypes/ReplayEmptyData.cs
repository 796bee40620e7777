/*
 * A replay sample with no payload: it reads and writes no bytes, and Equals returns true for any
 * argument, including null.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayEmptyData : ReplayBaseData
    {
        public ReplayEmptyData() { }

        public override void Read(BinaryReader reader)
        {
        }

        public override void Write(BinaryWriter writer)
        {
        }

        public override bool Equals(object obj)
        {
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
        }
    }
}
