namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the positions and rotations of the vehicle's door leaves when one of them has
    /// moved.
    /// </summary>
    public class ReplayUserVehicleDoorRecorder : ReplayPartsRecorder
    {
        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_DOOR; }
        }

        protected override void Init()
        {
            parts = ReplayUserVehicleDoorPlayer.Parts(gameObject);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<DoorsHandler>());
        }
    }
}
