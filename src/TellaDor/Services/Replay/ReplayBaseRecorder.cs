using System;
using System.IO;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Base of every recorder. A recorder writes into its own RecordStream: its default data first,
    /// then one entry per recorded index (the index as an int, then the recorder's data), and when
    /// it is destroyed the END_RECORDER mark as an int. The players read the same layout back.
    /// </summary>
    public abstract class ReplayBaseRecorder : MonoBehaviour, IReplayRecorder
    {
        /// <summary>
        /// Recorded entries per second unless a recorder sets its own.
        /// </summary>
        private const int DefaultRate = 30;

        private const int DefaultMemoryReservationInKiloBytes = 100;

        /// <summary>
        /// Last index written, so a recorder can add an entry after it when it is disposed.
        /// </summary>
        protected int lastIndex;

        /// <summary>
        /// Indexes between two checks, from the rate and the recording step.
        /// </summary>
        private int indexStep = 1;

        public abstract RecorderID ID { get; }

        /// <summary>
        /// Checks per second.
        /// </summary>
        public int Rate { get; protected set; }

        /// <summary>
        /// Initial capacity of the record stream.
        /// </summary>
        public int MemoryReservationInKiloBytes { get; protected set; }

        public MemoryStream RecordStream { get; private set; }

        protected BinaryWriter Writer { get; private set; }

        public event Action<IReplayRecorder> OnDispose;

        /// <summary>
        /// Adds a recorder of type <b>T</b> to <paramref name="go"/> when the recorder finds what it
        /// records there, and injects it; otherwise the component is removed again.
        /// </summary>
        public static T AddRecorder<T>(GameObject go, DiContainer container) where T : ReplayBaseRecorder
        {
            T recorder = go.AddComponent<T>();

            if (!recorder.ShouldAddRecorder())
            {
                DestroyImmediate(recorder);
                return null;
            }

            container.Inject(recorder);
            return recorder;
        }

        protected virtual void Awake()
        {
            DefaultConfiguration();
        }

        public virtual void DefaultConfiguration()
        {
            Rate = DefaultRate;
            MemoryReservationInKiloBytes = DefaultMemoryReservationInKiloBytes;
        }

        /// <summary>
        /// Opens the stream and writes the default data; the recording step is the fixed step.
        /// </summary>
        public void InitRecorder()
        {
            RecordStream = new MemoryStream(MemoryReservationInKiloBytes * 1024);
            Writer = new BinaryWriter(RecordStream);
            indexStep = Mathf.Max(1, Mathf.RoundToInt(1f / (Rate * Time.fixedDeltaTime)));

            Init();
            WriteDefaultData();
        }

        public bool NeedToRecord(int index)
        {
            return MathUtils.IsMultipleOf(index, indexStep) && HasToRecord();
        }

        public void Record(int index)
        {
            Writer.Write(index);
            DoRecord();
            lastIndex = index;
        }

        public virtual bool ShouldAddRecorder()
        {
            return true;
        }

        protected abstract void Init();

        protected abstract void WriteDefaultData();

        protected abstract void DoRecord();

        protected abstract bool HasToRecord();

        /// <summary>
        /// Runs before the stream is closed, while entries can still be written.
        /// </summary>
        protected virtual void Dispose()
        {
        }

        /// <summary>
        /// A recorder that was initialised closes its stream and hands it on.
        /// </summary>
        private void OnDestroy()
        {
            if (Writer == null)
                return;

            Dispose();
            Writer.Write((int)RecorderID.END_RECORDER);
            Writer.Flush();

            if (OnDispose != null) OnDispose(this);
        }
    }
}
