using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Turns the camera pivot to its recorded local rotation.
    /// </summary>
    public class ReplayCameraPivotPlayer : ReplayBasePlayer<ReplayRotationData>
    {
        public override void InitPlayer() { }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            transform.localRotation = RecordData.Get(index).Rotation;
        }
    }
}
