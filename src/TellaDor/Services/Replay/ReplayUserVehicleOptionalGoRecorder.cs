using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records which optional parts of the vehicle are shown, over all its optional parts'
    /// descriptors in order, when one of them changes.
    /// </summary>
    public class ReplayUserVehicleOptionalGoRecorder : ReplayBaseRecorder
    {
        List<GameObject> optionalGameObjects = new List<GameObject>();
        ReplayMultipleBoolData status;
        ReplayMultipleBoolData currentStatus;

        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_OPTIONALGO; }
        }

        protected override void Init()
        {
            optionalGameObjects = ReplayUserVehicleOptionalGoPlayer.OptionalGameObjects(gameObject);
        }

        protected override void WriteDefaultData()
        {
            Writer.Write((short)optionalGameObjects.Count);
        }

        protected override void DoRecord()
        {
            status = currentStatus;
            status.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            List<bool> active = new List<bool>(optionalGameObjects.Count);
            foreach (GameObject go in optionalGameObjects)
            {
                active.Add(go.activeInHierarchy);
            }
            currentStatus = new ReplayMultipleBoolData(active);
            return ObjectUtil.IsNull(status) || !currentStatus.Equals(status);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<OptionalGameObjectsDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
