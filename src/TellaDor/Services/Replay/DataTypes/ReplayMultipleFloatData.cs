/*
 * A fixed-length list of float replay samples, four bytes each with no length prefix. Samples are
 * compared entry by entry and blended linearly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleFloatData : ReplayBaseData
    {
        public List<float> Status { get; private set; }
        /// <summary>
        /// Entry count. Read only overwrites existing slots, so a sample built with a count of 3
        /// reads exactly 12 bytes.
        /// </summary>
        private int length;

        public ReplayMultipleFloatData() { }
        public ReplayMultipleFloatData(int count)
        {
            this.length = count;
            Status = new List<float>(length);

            for (int i = 0; i < length; i++)
            {
                Status.Add(0f);
            }
        }

        /// <summary>
        /// Keeps the caller's list itself, so later changes to that list show in this sample.
        /// </summary>
        public ReplayMultipleFloatData(List<float> status)
        {
            this.Status = status;
            this.length = status.Count;
        }

        /// <summary>
        /// The params array is copied into a new list, unlike with the list constructor.
        /// </summary>
        public ReplayMultipleFloatData(params float[] values)
        {
            Status = values.ToList();
            length = values.Length;
        }

        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < length; i++)
                Status[i] = reader.ReadSingle();
        }

        public override void Write(BinaryWriter writer)
        {
            for (int i = 0; i < length; i++)
                writer.Write(Status[i]);
        }

        /// <summary>
        /// Null, a different type or a different length gives false. Entries are compared with
        /// MathUtils.AreEquals.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayMultipleFloatData o = obj as ReplayMultipleFloatData;
            if (ObjectUtil.IsNull(o))
                return false;

            if (o.length != length)
                return false;

            for (int i = 0; i < length; i++)
            {
                if (!MathUtils.AreEquals(o.Status[i], Status[i]))
                    return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Blends each entry of baseData toward the entry at the same index of nextData. The length
        /// comes from baseData, so nextData needs at least as many entries. Entries 0 and 10 at
        /// time 0.5 give 5.
        /// </summary>
        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time)
        {
            List<float> result = new List<float>();
            ReplayMultipleFloatData Anterior = baseData as ReplayMultipleFloatData;
            ReplayMultipleFloatData Next = nextData as ReplayMultipleFloatData;

            for (int i = 0; i < Anterior.length; i++)
            {
                result.Add(Mathf.Lerp(Anterior.Status[i], Next.Status[i], time));
            }

            return new ReplayMultipleFloatData(result);
        }

        public override void Clear()
        {
            Status.Clear();
            Status = null;
        }
    }
}
