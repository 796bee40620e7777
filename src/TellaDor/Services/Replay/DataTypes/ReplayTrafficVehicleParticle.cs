/*
 * Stores start lifetime, EmissionEnabled and GoEnabled for replay as a float followed by two
 * booleans, 6 bytes in all, read in the order they are written.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayTrafficVehicleParticle : ReplayBaseData
    {
        public float StartLifeTime { get; private set; }
        public bool EmissionEnabled { get; private set; }
        public bool GoEnabled { get; private set; }

        public ReplayTrafficVehicleParticle() { }

        public ReplayTrafficVehicleParticle(bool emissionEnabled, float startLifeTime, bool goEnabled)
        {
            this.EmissionEnabled = emissionEnabled;
            this.StartLifeTime = startLifeTime;
            this.GoEnabled = goEnabled;
        }

        public override void Read(BinaryReader reader)
        {
            StartLifeTime = reader.ReadSingle();
            EmissionEnabled = reader.ReadBoolean();
            GoEnabled = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(StartLifeTime);
            writer.Write(EmissionEnabled);
            writer.Write(GoEnabled);
        }

        /// <summary>
        /// Compares the lifetime with MathUtils.AreEquals, plus EmissionEnabled. GoEnabled is not
        /// compared, so samples that differ only there are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayTrafficVehicleParticle o = obj as ReplayTrafficVehicleParticle;

            if (!MathUtils.AreEquals(StartLifeTime, o.StartLifeTime))
                return false;

            if (EmissionEnabled != o.EmissionEnabled)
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
