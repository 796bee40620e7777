/*
 * One boolean replay sample, written by BinaryWriter as a single byte.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayBoolData : ReplayBaseData
    {
        public bool Status { get; private set; }

        public ReplayBoolData() { }

        public ReplayBoolData(bool status)
        {
            this.Status = status;
        }

        public override void Read(BinaryReader reader)
        {
            Status = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Status);
        }

        /// <summary>
        /// Equal only when both samples hold the same Status. The argument is used as a
        /// ReplayBoolData.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayBoolData o = obj as ReplayBoolData;
            if (o.Status != Status)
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
