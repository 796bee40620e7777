/*
 * Animator parameter ids, hashed once with Animator.StringToHash so animator calls can pass ints
 * instead of names.
 */
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayPedestrianUtils
    {
        public static int SpeedId = Animator.StringToHash("Speed");
        public static int AngularSpeedId = Animator.StringToHash("AngularSpeed");
        public static int DirectionId = Animator.StringToHash("Direction");
    }
}
