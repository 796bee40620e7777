/*
 * One float replay sample: four bytes on the stream, compared with MathUtils.AreEquals and blended
 * linearly.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayFloatData : ReplayBaseData
    {
        public float Value;

        public ReplayFloatData() { }

        public ReplayFloatData(float value)
        {
            this.Value = value;
        }

        public override void Read(BinaryReader reader)
        {
            Value = reader.ReadSingle();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Value);
        }

        public override bool Equals(object obj)
        {
            ReplayFloatData o = obj as ReplayFloatData;

            return MathUtils.AreEquals(o.Value, Value);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Ignores this instance and blends baseData toward nextData with Mathf.Lerp, which clamps
        /// time to the range 0..1. Values 2 and 6 at time 0.25 give 3.
        /// </summary>
        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time)
        {
            ReplayFloatData Anterior = baseData as ReplayFloatData;
            ReplayFloatData Next = nextData as ReplayFloatData;
            return new ReplayFloatData(Mathf.Lerp(Anterior.Value, Next.Value, time));
        }

        public override void Clear()
        {
        }
    }
}
