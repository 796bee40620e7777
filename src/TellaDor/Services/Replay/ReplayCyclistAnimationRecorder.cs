/*
 * Records a cyclist's or scooter's turning coefficient. HasToRecord reads the animator's
 * TurningCoef parameter each check and records only when it differs from the last written value.
 * DoRecord writes the value and keeps it. ShouldAddRecorder limits the recorder to objects with
 * the matching names and an animator, and the default configuration sets its rate to 6.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the turning of cyclists and scooters (the animator's TurningCoef) when it changes.
    /// </summary>
    public class ReplayCyclistAnimationRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// The parameter name is hashed once, and the player uses the same hash.
        /// </summary>
        public static readonly int TurningCoefId = Animator.StringToHash("TurningCoef");

        Animator animator;
        ReplayFloatData coef;
        ReplayFloatData currentCoef;

        public override RecorderID ID
        {
            get { return RecorderID.CYCLIST_ANIMATION; }
        }

        protected override void Init()
        {
            // Init can rely on the descriptor and its animator, because ShouldAddRecorder requires
            // both.
            animator = GetComponent<SMKTrafficVehicleGraphicsDescriptor>().VehicleAnimator;
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            coef = currentCoef;
            coef.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentCoef = new ReplayFloatData(animator.GetFloat(TurningCoefId));
            // Compares exact float values, so any change in the coefficient, however small, is
            // recorded. The first check always records, since coef is still null.
            return ObjectUtil.IsNull(coef) || !currentCoef.Equals(coef);
        }

        /// <summary>
        /// Cyclists and scooters by name, not those crossing, and only with an animator.
        /// </summary>
        public override bool ShouldAddRecorder()
        {
            SMKTrafficVehicleGraphicsDescriptor descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
            // string.Contains is case-sensitive: "Cyclist_01" and "Vespa_02" qualify,
            // "Cyclist_Crossing" does not, and "cyclist_01" does not either.
            return (name.Contains("Cyclist") || name.Contains("Vespa")) && !name.Contains("Crossing")
                && ObjectUtil.IsNotNull(descriptor) && ObjectUtil.IsNotNull(descriptor.VehicleAnimator);
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // Set after the base defaults so this value replaces the base one.
            Rate = 6;
        }
    }
}
