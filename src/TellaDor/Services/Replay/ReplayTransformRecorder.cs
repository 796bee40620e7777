using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the object's world position and rotation whenever it has moved.
    /// </summary>
    public class ReplayTransformRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID
        {
            get { return RecorderID.TRANSFORM; }
        }

        protected override void Init() { }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            new ReplayTransformData(transform).Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return transform.HasMoved();
        }
    }
}
