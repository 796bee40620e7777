/*
 * Holds a fixed number of transform samples for replay. They are serialized one after another
 * without a count, compared in order and blended pairwise.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleTransformData : ReplayBaseData
    {
        public List<ReplayTransformData> Transforms = new List<ReplayTransformData>();
        /// <summary>
        /// Count set by the sized constructors. Read and Equals use it, while Write walks the whole
        /// list.
        /// </summary>
        private int length;

        public ReplayMultipleTransformData() { }

        public ReplayMultipleTransformData(int count)
        {
            this.length = count;
            Transforms = new List<ReplayTransformData>(length);

            for (int i = 0; i < length; i++)
            {
                Transforms.Add(new ReplayTransformData());
            }
        }

        /// <summary>
        /// Takes each Unity transform's world position and Euler angles through
        /// ReplayTransformData.
        /// </summary>
        public ReplayMultipleTransformData(List<UnityEngine.Transform> transforms)
            : this(transforms.Count)
        {
            for (int i = 0; i < length; i++)
            {
                Transforms[i] = new ReplayTransformData(transforms[i]);
            }
        }

        /// <summary>
        /// Gives every entry the same position and rotation. A count of 0 gives an empty sample.
        /// </summary>
        public ReplayMultipleTransformData(UnityEngine.Vector3 position, UnityEngine.Vector3 rotation, int count)
            : this(count)
        {
            for (int i = 0; i < length; i++)
            {
                Transforms[i] = new ReplayTransformData(position, rotation);
            }
        }

        /// <summary>
        /// Reads into existing entries, so the sample must be built with the count used when
        /// writing.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < length; i++)
                Transforms[i].Read(reader);
        }

        public override void Write(BinaryWriter writer)
        {
            foreach (ReplayTransformData transform in Transforms)
                transform.Write(writer);
        }

        public override bool Equals(object obj)
        {
            ReplayMultipleTransformData o = obj as ReplayMultipleTransformData;
            if (ObjectUtil.IsNull(o))
                return false;

            if (o.length != length)
                return false;

            for (int i = 0; i < length; i++)
            {
                if (!o.Transforms[i].Equals(Transforms[i]))
                    return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Interpolates each pair of entries by index through ReplayTransformData.Interpolate,
        /// taking the count from baseData.
        /// </summary>
        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time)
        {
            List<ReplayTransformData> result = new List<ReplayTransformData>();
            ReplayMultipleTransformData Anterior = baseData as ReplayMultipleTransformData;
            ReplayMultipleTransformData Next = nextData as ReplayMultipleTransformData;

            for (int i = 0; i < Anterior.length; i++)
            {
                result.Add(Anterior.Transforms[i].Interpolate(Anterior.Transforms[i], Next.Transforms[i], time) as ReplayTransformData);
            }

            return new ReplayMultipleTransformData() { Transforms = new List<ReplayTransformData>(result) };
        }

        public override void Clear()
        {
            Transforms.Clear();
            Transforms = null;
        }
    }
}
