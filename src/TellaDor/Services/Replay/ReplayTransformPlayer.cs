using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Moves the object along its recorded positions and rotations, blending between two recorded
    /// entries.
    /// </summary>
    public class ReplayTransformPlayer : ReplayBasePlayer<ReplayTransformData>
    {
        public override void InitPlayer() { }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            ReplayTransformData data = RecordData.GetInterpolated(index);
            transform.position = data.Position;
            transform.eulerAngles = data.Rotation;
        }
    }
}
