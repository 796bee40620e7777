using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records which optional parts of the vehicle are shown, over all its optional parts'
    /// descriptors in order, when one of them changes.
    /// </summary>
    public class ReplayUserVehicleOptionalGoRecorder : ReplayFlagsRecorder<GameObject>
    {
        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_OPTIONALGO; }
        }

        protected override void Init()
        {
            parts = ReplayUserVehicleOptionalGoPlayer.OptionalGameObjects(gameObject);
        }

        protected override bool IsOn(GameObject part)
        {
            return part.activeInHierarchy;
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
