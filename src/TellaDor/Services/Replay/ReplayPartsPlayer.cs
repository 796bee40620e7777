using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Base of the players of a vehicle's moving parts (wheels, wipers, door leaves, bellows
    /// sections): puts them at their recorded positions and rotations. Each player sets the parts
    /// in InitPlayer, in the order its recorder takes them.
    /// </summary>
    public abstract class ReplayPartsPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        protected List<Transform> parts = new List<Transform>();
        int length;

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        protected override ReplayMultipleTransformData NewData()
        {
            return new ReplayMultipleTransformData(length);
        }

        protected override void DoDestroy()
        {
            parts.Clear();
        }

        public override void Play(int index)
        {
            ReplayMultipleTransformData data = RecordData.Get(index);
            for (int i = 0; i < length && i < parts.Count; i++)
            {
                parts[i].position = data.Transforms[i].Position;
                parts[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }
    }
}
