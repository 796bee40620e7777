/*
 * Records the positions and rotations of all children of this object whenever any of them moves,
 * after writing a short child count as default data. On disposal it writes one more frame that
 * places every vehicle at the scenery's unused-assets position with zero rotation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TellaDor.Services;
using TellaDor.Services.Replay;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

public class ReplayTrafficCrashRecorder : ReplayBaseRecorder
{
    ReplayMultipleTransformData data;
    List<Transform> vehicles = new List<Transform>();

    [Inject]
    ISceneryService scenery;

    public override RecorderID ID
    {
        get { return RecorderID.TRAFFIC_CRASH; }
    }

    protected override void Init()
    {
        for (int i = 0; i < transform.childCount; i++)
            vehicles.Add(transform.GetChild(i));
        data = new ReplayMultipleTransformData(vehicles);
    }

    protected override void WriteDefaultData()
    {
        Writer.Write((short)vehicles.Count);
    }

    protected override void DoRecord()
    {
        data = new ReplayMultipleTransformData(vehicles);
        data.Write(Writer);
    }

    protected override bool HasToRecord()
    {
        foreach (Transform v in vehicles)
        {
            // Returns on the first moved child, since one moved child is enough to record a frame
            // for all of them.
            if (ReplayUtils.HasMoved(v))
                return true;
        }
        return false;
    }

    protected override void Dispose()
    {
        // The closing frame is tagged one Rate step past the last recorded index.
        Writer.Write(lastIndex + Rate);
        data = new ReplayMultipleTransformData(scenery.SceneryData.unusedAssetsPosition, Vector3.zero, vehicles.Count);
        data.Write(Writer);
    }

    public override void DefaultConfiguration()
    {
        base.DefaultConfiguration();
        MemoryReservationInKiloBytes = 1500;
    }

    public override bool ShouldAddRecorder()
    {
        // Attached only to objects whose name contains "TrafficCrash".
        return name.Contains("TrafficCrash");
    }
}
