using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Puts the sections of the vehicle's bellows at their recorded positions and rotations.
    /// </summary>
    public class ReplayUserVehicleBellowPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        List<Transform> parts = new List<Transform>();
        int length;

        /// <summary>
        /// The bellows' sections: the direct children of the model's "root", as the network sync
        /// takes them.
        /// </summary>
        public static List<Transform> Parts(GameObject go)
        {
            List<Transform> result = new List<Transform>();
            foreach (Transform part in TransformUtils.FindChildByName(go.transform, "root"))
            {
                result.Add(part);
            }
            return result;
        }

        public override void InitPlayer()
        {
            parts = Parts(gameObject);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int index = reader.ReadInt32(); index != (int)RecorderID.END_RECORDER; index = reader.ReadInt32())
            {
                ReplayMultipleTransformData data = new ReplayMultipleTransformData(length);
                data.Read(reader);
                RecordData.Add(index, data);
            }
            RecordData.FinishTimeline(lastIndex);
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
