/*
 * Replays snowplow blade movement. InitPlayer collects the blade transforms from the
 * SnowPlowDescriptor, and LoadData reads a short count and index-tagged transform frames until an
 * index of -1. Play sets each collected transform's position and Euler angles from the frame.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;
using System.IO;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplaySnowplowBladesPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        [Inject]
        ISceneReplayService replayService;
        
        int length;
        private ReplayMultipleTransformData current;
        private ReplayMultipleTransformData next;
        List<Transform> bladeComponents = new List<Transform>();

        /// <summary>
        /// Collects left rotate, right rotate, then lift blade parts; this order must match the
        /// recorder's, because Play pairs them with frame entries by index.
        /// </summary>
        public override void InitPlayer()
        {
            foreach (SnowPlowDescriptor.AnimComponent component in GetComponent<SnowPlowDescriptor>().snowplowContainer.RotateLeftBladeContainer)
                bladeComponents.Add(component.Component.transform);
            foreach (SnowPlowDescriptor.AnimComponent component in GetComponent<SnowPlowDescriptor>().snowplowContainer.RotateRightBladeContainer)
                bladeComponents.Add(component.Component.transform);
            foreach (SnowPlowDescriptor.AnimComponent component in GetComponent<SnowPlowDescriptor>().snowplowContainer.LiftBladeContainer)
                bladeComponents.Add(component.Component.transform);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            // Each loop turn reads an int index; -1 ends the list, and any other index is followed
            // by one frame of length transforms.
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                ReplayMultipleTransformData data = new ReplayMultipleTransformData(length);
                data.Read(reader);
                RecordData.Add(index, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            bladeComponents.Clear();
            bladeComponents = null;
        }

        public override void Play(int index)
        {
            ReplayMultipleTransformData currentData = RecordData.Get(index);
            // Uses the recorded count, so the descriptor must yield at least length blade parts.
            for (int i = 0; i < length; i++)
            {
                bladeComponents[i].position = currentData.Transforms[i].Position;
                bladeComponents[i].eulerAngles = currentData.Transforms[i].Rotation;
            }
        }
    }
}
