using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the state of the windshield's glass (the broken, mud and rain values GlassHelper
    /// sets on the glass material) when it changes.
    /// </summary>
    public class ReplayUserVehicleGlassRecorder : ReplayBaseRecorder
    {
        Material glassMaterial;
        ReplayMultipleFloatData state;
        ReplayMultipleFloatData currentState;

        public override RecorderID ID
        {
            get { return RecorderID.USERVEHICLE_GLASS; }
        }

        protected override void Init()
        {
            glassMaterial = ReplayUserVehicleGlassPlayer.GlassMaterial(gameObject);
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            state = currentState;
            state.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentState = ReplayUserVehicleGlassPlayer.State(glassMaterial);
            return ObjectUtil.IsNull(state) || !currentState.Equals(state);
        }

        /// <summary>
        /// Vehicles with a glass descriptor whose main mesh has the glass material.
        /// </summary>
        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<GlassDescriptor>())
                && ObjectUtil.IsNotNull(ReplayUserVehicleGlassPlayer.GlassMaterial(gameObject));
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // The glass changes with the weather and with accidents, seldom.
            Rate = 2;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
