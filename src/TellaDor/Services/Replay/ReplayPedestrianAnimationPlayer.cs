/*
 * Plays back a pedestrian's walk. Walk samples the animator's speed, angular speed and direction
 * floats into one entry, and Play writes the entry for a frame back onto the Animator found in
 * InitPlayer. Both index the floats through Parameters, so slot i of an entry always belongs to
 * Parameters[i].
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Sets the recorded walk on the pedestrian's animator, blended between entries.
    /// </summary>
    public class ReplayPedestrianAnimationPlayer : ReplayBasePlayer<ReplayMultipleFloatData>
    {
        /// <summary>
        /// The animator's values of the walk, in the order recorder and player both use.
        /// </summary>
        public static readonly int[] Parameters =
        {
            ReplayPedestrianUtils.SpeedId, ReplayPedestrianUtils.AngularSpeedId, ReplayPedestrianUtils.DirectionId
        };

        Animator animator;

        public static ReplayMultipleFloatData Walk(Animator animator)
        {
            float[] values = new float[Parameters.Length];
            for (int i = 0; i < Parameters.Length; i++)
            {
                values[i] = animator.GetFloat(Parameters[i]);
            }
            return new ReplayMultipleFloatData(values);
        }

        public override void InitPlayer()
        {
            animator = GetComponent<Animator>();
            // Turns off the animator's warnings, so a controller that lacks one of these
            // parameters doesn't log on every SetFloat.
            animator.logWarnings = false;
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        protected override ReplayMultipleFloatData NewData()
        {
            // One slot per parameter, so the Status[i] that Play reads is always in range.
            return new ReplayMultipleFloatData(Parameters.Length);
        }

        public override void Play(int index)
        {
            ReplayMultipleFloatData data = RecordData.GetInterpolated(index);
            for (int i = 0; i < Parameters.Length; i++)
            {
                animator.SetFloat(Parameters[i], data.Status[i]);
            }
        }
    }
}
