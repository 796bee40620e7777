namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the positions and rotations of the vehicle's wipers when one of them has moved.
    /// </summary>
    public class ReplayUserVehicleWipersRecorder : ReplayPartsRecorder
    {
        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_WIPERS; }
        }

        protected override void Init()
        {
            parts = ReplayUserVehicleWipersPlayer.Parts(gameObject);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<WiperDescriptor>());
        }
    }
}
