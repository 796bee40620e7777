/*
 * A fixed-length list of boolean replay samples, one byte each, with no length written to the
 * stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleBoolData : ReplayBaseData
    {
        public List<bool> Status { get; private set; }
        /// <summary>
        /// Number of entries read and written. Read fills existing slots only, so the sample must
        /// be built with the right count before reading.
        /// </summary>
        private int length;

        public ReplayMultipleBoolData() { }
        public ReplayMultipleBoolData(int count)
        {
            this.length = count;
            this.Status = new List<bool>();

            for (int i = 0; i < length; i++)
            {
                Status.Add(false);
            }
        }

        /// <summary>
        /// Keeps the passed list itself rather than copying it, so later changes to that list show
        /// in this sample.
        /// </summary>
        public ReplayMultipleBoolData(List<bool> status)
        {
            this.Status = status;
            this.length = status.Count;
        }

        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < length; i++)
                Status[i] = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            for (int i = 0; i < length; i++)
                writer.Write(Status[i]);
        }

        /// <summary>
        /// A null or different-type argument is unequal, and so is a different length. Otherwise
        /// the entries are compared in order.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayMultipleBoolData o = obj as ReplayMultipleBoolData;
            if (ObjectUtil.IsNull(o))
                return false;

            if (o.length != length)
                return false;

            for (int i = 0; i < length; i++)
            {
                if (!o.Status[i].Equals(Status[i]))
                    return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
            Status.Clear();
            Status = null;
        }

    }
}
