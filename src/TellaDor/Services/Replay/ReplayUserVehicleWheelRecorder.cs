namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the positions and rotations of the vehicle's wheels when one of them has moved.
    /// </summary>
    public class ReplayUserVehicleWheelRecorder : ReplayPartsRecorder
    {
        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_WHEELS; }
        }

        protected override void Init()
        {
            parts = ReplayUserVehicleWheelPlayer.Parts(gameObject);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<WheelsDescriptor>());
        }
    }
}
