/*
 * Replays the handlebar's steering: InitPlayer finds the handlebar through HandlebarDescriptor,
 * and Play sets its local rotation for each frame.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Turns the motorbike's handlebar as recorded.
    /// </summary>
    public class ReplayUserVehicleMotorBikePlayer : ReplayBasePlayer<ReplayRotationData>
    {
        Transform handlebar;

        public override void InitPlayer()
        {
            handlebar = GetComponent<HandlebarDescriptor>().handlebar;
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            // Uses the stored entry as it is, with no blending between entries.
            handlebar.localRotation = RecordData.Get(index).Rotation;
        }
    }
}
