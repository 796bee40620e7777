namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the positions and rotations of a traffic vehicle's wheels when one of them has moved.
    /// </summary>
    public class ReplayTrafficVehicleWheelsRecorder : ReplayPartsRecorder
    {
        public override RecorderID ID
        {
            get { return RecorderID.TRAFFICVEHICLE_WHEELS; }
        }

        protected override void Init()
        {
            parts = ReplayTrafficVehicleWheelsPlayer.Parts(gameObject);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<SMKTrafficVehicleGraphicsDescriptor>());
        }
    }
}
