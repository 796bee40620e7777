/*
 * Records a particle system's start lifetime, EmissionEnabled, GoEnabled and IsEmitting for
 * replay, written as a float followed by three booleans.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayParticleSystemData : ReplayBaseData
    {
        public float StartLifeTime { get; private set; }
        public bool EmissionEnabled { get; private set; }
        public bool GoEnabled { get; private set; }
        public bool IsEmitting { get; private set; }

        public ReplayParticleSystemData() { }

        public ReplayParticleSystemData(bool emissionEnabled, float startLifeTime, bool goEnabled, bool isEmitting)
        {
            this.EmissionEnabled = emissionEnabled;
            this.StartLifeTime = startLifeTime;
            this.GoEnabled = goEnabled;
            this.IsEmitting = isEmitting;
        }

        /// <summary>
        /// Read order must match Write: StartLifeTime takes 4 bytes, then EmissionEnabled,
        /// GoEnabled and IsEmitting take 1 byte each, 7 bytes in all.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            StartLifeTime = reader.ReadSingle();
            EmissionEnabled = reader.ReadBoolean();
            GoEnabled = reader.ReadBoolean();
            IsEmitting = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(StartLifeTime);
            writer.Write(EmissionEnabled);
            writer.Write(GoEnabled);
            writer.Write(IsEmitting);
        }

        /// <summary>
        /// Compares the lifetime with MathUtils.AreEquals, plus EmissionEnabled and IsEmitting.
        /// GoEnabled does not take part, so samples that differ only in it are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayParticleSystemData o = obj as ReplayParticleSystemData;

            if (!MathUtils.AreEquals(StartLifeTime, o.StartLifeTime))
                return false;

            if (EmissionEnabled != o.EmissionEnabled)
                return false;

            if (IsEmitting != o.IsEmitting)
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
