/*
 * Holds the states of a fixed number of traffic lights for replay, and serializes each light in
 * turn with no count written.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayMultipleTrafficLightData : ReplayBaseData
    {
        public List<ReplayTrafficLightData> Lights = new List<ReplayTrafficLightData>();
        private int length;

        public ReplayMultipleTrafficLightData() { }
        public ReplayMultipleTrafficLightData(int count)
        {
            this.length = count;
            Lights = new List<ReplayTrafficLightData>(length);

            for (int i = 0; i < length; i++)
            {
                Lights.Add(new ReplayTrafficLightData());
            }
        }

        /// <summary>
        /// Builds fresh light entries that copy each light's type and id, so the source list and
        /// its lights are not shared.
        /// </summary>
        public ReplayMultipleTrafficLightData(List<ReplayTrafficLightData> lights)
            : this(lights.Count)
        {
            for (int i = 0; i < length; i++)
            {
                Lights[i] = new ReplayTrafficLightData(lights[i].LightType, lights[i].TrafficLightId);
            }
        }

        /// <summary>
        /// Reads into the lights already in place, so the sample must be built with the count that
        /// was written.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            for (int i = 0; i < length; i++)
                Lights[i].Read(reader);
        }

        /// <summary>
        /// Writes every light in the list. When the sample was built by count, the list length
        /// matches length.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            foreach (ReplayTrafficLightData light in Lights)
                light.Write(writer);
        }

        /// <summary>
        /// Unequal for null, another type or another length. Otherwise each light is compared by
        /// type and id.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayMultipleTrafficLightData o = obj as ReplayMultipleTrafficLightData;
            if (ObjectUtil.IsNull(o))
                return false;

            if (o.length != length)
                return false;

            for (int i = 0; i < length; i++)
            {
                if (!o.Lights[i].Equals(Lights[i]))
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
            Lights.Clear();
            Lights = null;
        }
    }
}
