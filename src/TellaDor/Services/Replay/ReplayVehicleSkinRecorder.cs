/*
 * Writes the skin id only when it differs from the last one written. HasToRecord builds
 * currentSkin from the descriptor's current skin, and DoRecord writes it and keeps it as skin, the
 * value that the next check compares against.
 */
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the id of the vehicle's skin when it changes; nothing while no skin is selected.
    /// </summary>
    public class ReplayVehicleSkinRecorder : ReplayBaseRecorder
    {
        VehicleMeshDescriptor descriptor;
        ReplayEnumData skin;
        ReplayEnumData currentSkin;

        public override RecorderID ID
        {
            get { return RecorderID.VEHICLE_SKIN; }
        }

        protected override void Init()
        {
            descriptor = GetComponent<VehicleMeshDescriptor>();
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            skin = currentSkin;
            skin.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // With no skin, the last written skin stays as it was, so selecting that same skin
            // again later records nothing.
            if (ObjectUtil.IsNull(descriptor.CurrentSkin))
                return false;

            // Stored as a short, which holds ids from -32768 to 32767.
            currentSkin = new ReplayEnumData((short)descriptor.CurrentSkin.id);
            return ObjectUtil.IsNull(skin) || !currentSkin.Equals(skin);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<VehicleMeshDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // The skin changes seldom.
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
