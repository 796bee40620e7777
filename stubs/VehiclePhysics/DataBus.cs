// Stand-in for Vehicle Physics Pro's data bus (VehicleBase.data): int values kept by channel (Channel:
// input, vehicle, settings) and id; an id never set reads 0.
using System;

namespace VehiclePhysics
{
    public class DataBus
    {
        private readonly int[][] _channels = new int[Channel.Count][];

        public DataBus()
        {
            for (int i = 0; i < _channels.Length; i++) _channels[i] = new int[16];
        }

        public int Get(int channel, int id)
        {
            int[] values = _channels[channel];
            return id < values.Length ? values[id] : 0;
        }

        public void Set(int channel, int id, int value)
        {
            int[] values = _channels[channel];
            if (id >= values.Length)
            {
                Array.Resize(ref values, Math.Max(id + 1, values.Length * 2));
                _channels[channel] = values;
            }
            values[id] = value;
        }
    }

    /// <summary>The data bus channels.</summary>
    public static class Channel
    {
        public const int Input = 0;
        public const int Vehicle = 1;
        public const int Settings = 2;
        public const int Count = 3;
    }

    /// <summary>Ids of the input channel (the callers write them by number).</summary>
    public static class InputData
    {
    }
}
