using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Base of every player: reads what the recorder of the same id wrote (its default data, then
    /// index and entry pairs up to the END_RECORDER mark) into RecordData, and shows the entry of
    /// each replay index.
    /// </summary>
    public abstract class ReplayBasePlayer<T> : MonoBehaviour, IReplayPlayer where T : ReplayBaseData, new()
    {
        protected ReplayTimeline<T> RecordData { get; private set; } = new ReplayTimeline<T>();

        public abstract void InitPlayer();

        public abstract void Play(int index);

        public abstract void LoadDefaultData(BinaryReader reader);

        /// <summary>
        /// An empty entry for LoadData to read into. A player whose entries hold a number of values
        /// (fixed, or read in its default data) makes them with that count.
        /// </summary>
        protected virtual T NewData()
        {
            return new T();
        }

        public virtual void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int index = reader.ReadInt32(); index != (int)RecorderID.END_RECORDER; index = reader.ReadInt32())
            {
                T data = NewData();
                data.Read(reader);
                RecordData.Add(index, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public virtual void Pause()
        {
        }

        public virtual void Unpause()
        {
        }

        protected virtual void DoDestroy()
        {
        }

        private void OnDestroy()
        {
            DoDestroy();
            RecordData.Clear();
        }
    }
}
