/*
 * Replays the recorded crash vehicles. LoadData reads a short vehicle count, then index-tagged
 * frames of transforms until it reads an index of -1. Play copies each frame's positions and Euler
 * angles onto the child transforms, in child order.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Replay;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using System.IO;
using Zenject;

public class ReplayTrafficCrashPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
{
    [Inject]
    ISceneReplayService replayService;

    int length;
    List<Transform> vehicles = new List<Transform>();

    /// <summary>
    /// Child i receives transform i of each frame, so the children must stay in the order the
    /// recorder saw them.
    /// </summary>
    public override void InitPlayer()
    {
        for (int i = 0; i < transform.childCount; i++)
            vehicles.Add(transform.GetChild(i));
    }

    public override void LoadDefaultData(BinaryReader reader)
    {
        length = reader.ReadInt16();
    }

    public override void LoadData(BinaryReader reader, int lastIndex)
    {
        LoadDefaultData(reader);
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
        vehicles.Clear();
        vehicles = null;
    }

    public override void Play(int index)
    {
        ReplayMultipleTransformData currentData = RecordData.Get(index);
        // The loop runs over the recorded count, so this object needs at least length children.
        for (int i = 0; i < length; i++)
        {
            vehicles[i].position = currentData.Transforms[i].Position;
            vehicles[i].eulerAngles = currentData.Transforms[i].Rotation;
        }
    }
}
