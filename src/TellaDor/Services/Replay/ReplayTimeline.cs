using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// The entries a player loaded, by recorded index. Once finished, every replay index from 0 to
    /// the last one maps to the entry recorded at or before it (the first entry before the first
    /// recorded index).
    /// </summary>
    public class ReplayTimeline<T> where T : ReplayBaseData
    {
        private readonly List<int> indexes = new List<int>();
        private readonly List<T> entries = new List<T>();

        /// <summary>
        /// Position in entries for each replay index.
        /// </summary>
        private int[] positions = new int[0];

        /// <summary>
        /// Entries come in the order they were recorded, that is by growing index.
        /// </summary>
        public void Add(int index, T data)
        {
            indexes.Add(index);
            entries.Add(data);
        }

        public void FinishTimeline(int lastIndex)
        {
            positions = new int[Mathf.Max(lastIndex, 0) + 1];

            int position = 0;
            for (int index = 0; index < positions.Length; index++)
            {
                while (position + 1 < indexes.Count && indexes[position + 1] <= index)
                    position++;

                positions[index] = position;
            }
        }

        /// <summary>
        /// The entry shown at <paramref name="index"/>; null when nothing was recorded.
        /// </summary>
        public T Get(int index)
        {
            if (entries.Count == 0)
                return null;

            return entries[positions[Mathf.Clamp(index, 0, positions.Length - 1)]];
        }

        /// <summary>
        /// The entry at <paramref name="index"/> blended towards the next recorded one by how far the
        /// index lies between them.
        /// </summary>
        public T GetInterpolated(int index)
        {
            if (entries.Count == 0)
                return null;

            int position = positions[Mathf.Clamp(index, 0, positions.Length - 1)];
            T current = entries[position];

            if (position + 1 >= entries.Count || index <= indexes[position])
                return current;

            float time = (float)(index - indexes[position]) / (indexes[position + 1] - indexes[position]);
            return current.Interpolate(current, entries[position + 1], time) as T;
        }

        public void Clear()
        {
            indexes.Clear();
            entries.Clear();
            positions = new int[0];
        }
    }
}
