/*
 * A Unity Color replay sample. It is read and written through BinaryStreamUtils, which defines the
 * byte layout.
 */
using TellaDor.Utils;
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayColorData : ReplayBaseData
    {
        public Color Value;

        public ReplayColorData() { }
        public ReplayColorData(Color value)
        {
            Value = value;
        }

        public override void Read(BinaryReader reader)
        {
            Value = BinaryStreamUtils.ReadColor(reader);
        }

        public override void Write(BinaryWriter writer)
        {
            BinaryStreamUtils.Write(writer, Value);
        }

        /// <summary>
        /// Compares the red, green, blue and alpha channels in turn with MathUtils.AreEquals, and
        /// stops at the first channel that differs.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayColorData o = obj as ReplayColorData;

            if (!MathUtils.AreEquals(o.Value.r, Value.r))
                return false;

            if (!MathUtils.AreEquals(o.Value.g, Value.g))
                return false;

            if (!MathUtils.AreEquals(o.Value.b, Value.b))
                return false;

            if (!MathUtils.AreEquals(o.Value.a, Value.a))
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
