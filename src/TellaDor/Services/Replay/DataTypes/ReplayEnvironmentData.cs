/*
 * Captures environment state for replay: daytime, weather, ambient, intensity and the list of
 * applied modifier types. A sample can be copied from another sample or taken from an
 * IEnvironmentConfiguration. It is serialized as 16-bit values, with a count written before the
 * modifiers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayEnvironmentData : ReplayBaseData
    {
        public List<TModifiers> ModifiersApplied = new List<TModifiers>();
        public TDaytime daytime;
        public TWeather weather;
        public TAmbient ambient;
        public TIntensity intensity;

        public ReplayEnvironmentData() { }
        /// <summary>
        /// Copies the modifier list rather than sharing it, so clearing one sample leaves the other
        /// intact.
        /// </summary>
        public ReplayEnvironmentData(ReplayEnvironmentData other) 
        {
            this.daytime = other.daytime;
            this.weather = other.weather;
            this.ambient = other.ambient;
            this.intensity = other.intensity;
            this.ModifiersApplied = new List<TModifiers>(other.ModifiersApplied);
        }

        public ReplayEnvironmentData(IEnvironmentConfiguration envConfig)
        {
            this.daytime = envConfig.CurrentDaytime;
            this.weather = envConfig.CurrentWeather;
            this.ambient = envConfig.CurrentAmbient;
            this.intensity = envConfig.CurrentIntensity;

            ModifiersApplied.Clear();

            foreach(IModifierEnvironment currentModifier in envConfig.ModifiersApplied)
            {
                ModifiersApplied.Add(currentModifier.ModifierType);
            }
        }

        /// <summary>
        /// The layout is four 16-bit values, then a 16-bit modifier count, then one 16-bit value
        /// per modifier, and Write must keep the same order. With two modifiers that is 4 + 1 + 2 =
        /// 7 values, or 14 bytes.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            daytime = (TDaytime)reader.ReadInt16();
            weather = (TWeather)reader.ReadInt16();
            ambient = (TAmbient)reader.ReadInt16();
            intensity = (TIntensity)reader.ReadInt16();

            // Clearing first keeps modifiers from an earlier read out of this sample.
            ModifiersApplied.Clear();
            int count = reader.ReadInt16();

            for(int i = 0; i < count; i ++)
            {
                ModifiersApplied.Add((TModifiers)reader.ReadInt16());
            }

        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write((short)daytime);
            writer.Write((short)weather);
            writer.Write((short)ambient);
            writer.Write((short)intensity);

            writer.Write((short)ModifiersApplied.Count);
            foreach (TModifiers modifier in ModifiersApplied)
            {
                writer.Write((short)modifier);
            }
        }

        /// <summary>
        /// Modifier lists must match in length and in order. The same modifiers in a different
        /// order compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayEnvironmentData o = obj as ReplayEnvironmentData;

            if (o.daytime != daytime)
                return false;

            if (o.weather != weather)
                return false;

            if (o.ambient != ambient)
                return false;

            if (o.intensity != intensity)
                return false;

            if (o.ModifiersApplied.Count != ModifiersApplied.Count)
                return false;

            for (int i = 0; i < ModifiersApplied.Count; i++)
            {
                if (o.ModifiersApplied[i] != ModifiersApplied[i])
                    return false;
            }

            return true;
        }


        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// After this, Read, Write and Equals on this sample throw NullReferenceException, because
        /// all three use the list.
        /// </summary>
        public override void Clear()
        {
            ModifiersApplied.Clear();
            ModifiersApplied = null;
        }
    }
}
