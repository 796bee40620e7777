/*
 * Stores a position and an Euler rotation for replay. The position is written as three full
 * floats, while each rotation angle is packed into an unsigned 16-bit value holding hundredths of
 * a degree. Interpolate blends two samples, but snaps instead of blending when they are far apart.
 */
using System;
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayTransformData : ReplayBaseData
    {
        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }

        /// <summary>
        /// Largest distance between two positions that is still blended; a larger jump keeps the
        /// earlier position.
        /// </summary>
        private const float Tolerance = 10f;

        public ReplayTransformData() { }

        /// <summary>
        /// Uses world position and world Euler angles, not local ones.
        /// </summary>
        public ReplayTransformData(Transform transform)
        {
            Position = transform.position;
            Rotation = transform.eulerAngles;
        }

        public ReplayTransformData(Vector3 position, Vector3 rotation)
        {
            Position = position;
            Rotation = rotation;
        }

        public override void Read(BinaryReader reader)
        {
            float px = reader.ReadSingle();
            float py = reader.ReadSingle();
            float pz = reader.ReadSingle();

            float rx = reader.ReadUInt16() / 100f;
            float ry = reader.ReadUInt16() / 100f;
            float rz = reader.ReadUInt16() / 100f;

            Position = new Vector3(px, py, pz);
            Rotation = new Vector3(rx, ry, rz);
        }

        /// <summary>
        /// Angles go through MathUtils.To360Limit, are scaled by 100 and truncated to ushort, so
        /// two decimal places survive. If To360Limit returns 90.256, then 9025 is written and 90.25
        /// is read back.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write(Position.x);
            writer.Write(Position.y);
            writer.Write(Position.z);

            writer.Write((ushort)(MathUtils.To360Limit(Rotation.x) * 100f));
            writer.Write((ushort)(MathUtils.To360Limit(Rotation.y) * 100f));
            writer.Write((ushort)(MathUtils.To360Limit(Rotation.z) * 100f));
        }

        /// <summary>
        /// Positions and rotations are compared with Unity's approximate Vector3 equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayTransformData o = obj as ReplayTransformData;

            if (o.Position != Position)
                return false;

            if (o.Rotation != Rotation)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Position is blended by LerpPosition and rotation by MathUtils.LerpRotation. The result
        /// is a new sample, and neither input changes.
        /// </summary>
        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float currentTime)
        {
            ReplayTransformData Anterior = baseData as ReplayTransformData;
            ReplayTransformData Next = nextData as ReplayTransformData;

            Vector3 posResult = LerpPosition(Anterior.Position, Next.Position, currentTime);
            Vector3 rotResult = MathUtils.LerpRotation(Anterior.Rotation, Next.Rotation, currentTime);

            return new ReplayTransformData(posResult, rotResult);
        }

        /// <summary>
        /// A current position of exactly zero returns zero. With points 12 apart, more than
        /// Tolerance, the current position is returned unchanged. With points 4 apart the usual
        /// Lerp runs, so time 0.5 gives their midpoint.
        /// </summary>
        private Vector3 LerpPosition(Vector3 currentPosition, Vector3 nextPosition, float time)
        {
            if (currentPosition.Equals(Vector3.zero))
                return Vector3.zero;

            if (Mathf.Abs(Vector3.Distance(currentPosition, nextPosition)) > Tolerance)
                return currentPosition;

            return Vector3.Lerp(currentPosition, nextPosition, time);
        }

        public override void Clear()
        {

        }
    }
}
