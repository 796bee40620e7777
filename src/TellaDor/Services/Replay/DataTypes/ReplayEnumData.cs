/*
 * Holds an enum value as a 16-bit integer replay sample, two bytes on the stream.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayEnumData : ReplayBaseData
    {
        public short Value { get; private set; }

        public ReplayEnumData() { }
        public ReplayEnumData(short enumValue)
        {
            this.Value = enumValue;
        }

        /// <summary>
        /// Casts to short, so an int outside the 16-bit range wraps: 70000 is stored as 4464.
        /// </summary>
        public ReplayEnumData(int enumValue)
        {
            this.Value = (short)enumValue;
        }

        public override void Read(BinaryReader reader)
        {
            Value = reader.ReadInt16();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Value);
        }

        public override bool Equals(object obj)
        {
            ReplayEnumData o = obj as ReplayEnumData;
            if (o.Value != Value)
                return false;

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
