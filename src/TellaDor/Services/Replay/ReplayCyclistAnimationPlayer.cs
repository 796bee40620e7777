/*
 * Plays back the recorded turning coefficient on the cyclist's animator. At each index it sets the
 * animator parameter to the value interpolated from the recorded data.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Sets the recorded turning on the cyclist's animator, blended between entries.
    /// </summary>
    public class ReplayCyclistAnimationPlayer : ReplayBasePlayer<ReplayFloatData>
    {
        Animator animator;

        public override void InitPlayer()
        {
            animator = GetComponent<SMKTrafficVehicleGraphicsDescriptor>().VehicleAnimator;
            // Silences the animator's warnings during replay.
            animator.logWarnings = false;
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            // Uses the recorder's TurningCoefId hash, so the parameter played back is the same one
            // that was recorded.
            animator.SetFloat(ReplayCyclistAnimationRecorder.TurningCoefId, RecordData.GetInterpolated(index).Value);
        }
    }
}
