/*
 * Stores a quaternion rotation for replay, packed into four 16-bit values that keep two decimal
 * places.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayRotationData : ReplayBaseData
    {
        public Quaternion Rotation { get; set; }

        public ReplayRotationData() { }

        public ReplayRotationData(Transform transform)
        {
            Rotation = transform.localRotation;
        }

        public ReplayRotationData(Quaternion rotation)
        {
            Rotation = rotation;
        }

        public override void Read(BinaryReader reader)
        {
            float x = (float)reader.ReadInt16() / 100f;
            float y = (float)reader.ReadInt16() / 100f;
            float z = (float)reader.ReadInt16() / 100f;
            float w = (float)reader.ReadInt16() / 100f;

            Rotation = new Quaternion(x, y, z, w);
        }

        /// <summary>
        /// Each component is scaled by 100 and truncated to short. The cast to ushort keeps the
        /// same bits, so ReadInt16 in Read restores the sign: -0.505 becomes -50, is written as
        /// 65486, and is read back as -0.5.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write((ushort)(short)(Rotation.x * 100f));
            writer.Write((ushort)(short)(Rotation.y * 100f));
            writer.Write((ushort)(short)(Rotation.z * 100f));
            writer.Write((ushort)(short)(Rotation.w * 100f));
        }

        /// <summary>
        /// Uses Unity's quaternion equality, which is approximate rather than exact.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayRotationData o = obj as ReplayRotationData;

            if (o.Rotation != Rotation)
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
