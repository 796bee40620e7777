namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the positions and rotations of the sections of an articulated vehicle's bellows
    /// when one of them has moved.
    /// </summary>
    public class ReplayUserVehicleBellowRecorder : ReplayPartsRecorder
    {
        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_BELLOW; }
        }

        protected override void Init()
        {
            parts = ReplayUserVehicleBellowPlayer.Parts(gameObject);
        }

        /// <summary>
        /// Vehicles with a bellows descriptor and the "root" its sections hang from.
        /// </summary>
        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<BellowsDescriptor>())
                && ObjectUtil.IsNotNull(TransformUtils.FindChildByName(transform, "root"));
        }
    }
}
