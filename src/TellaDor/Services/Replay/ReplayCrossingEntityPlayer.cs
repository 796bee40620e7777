using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Stops the crossing entity's animation from the entry where it was stopped on, and runs it
    /// before, so moving back in the replay starts it again.
    /// </summary>
    public class ReplayCrossingEntityPlayer : ReplayBasePlayer<ReplayBoolData>
    {
        Animator animator;

        public override void InitPlayer()
        {
            animator = GetComponentInChildren<Animator>();
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            animator.enabled = !RecordData.Get(index).Status;
        }
    }
}
