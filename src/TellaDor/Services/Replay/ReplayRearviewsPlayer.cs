/*
 * Replays recorded rearview actions. Each frame holds one short value, and Play maps
 * LeftOn/LeftOff and RightOn/RightOff onto the rearview service's switch calls.
 */
using TellaDor.Services.Replay.DataTypes;
using System.IO;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayRearviewsPlayer : ReplayBasePlayer<ReplayEnumData>
    {
        [Inject]
        IRearviewService rearviewService;

        public override void InitPlayer() { }

        /// <summary>
        /// No default data is stored for this recorder.
        /// </summary>
        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            ReplayEnumData data = RecordData.Get(index);

            // Values outside the four switch actions, such as None, match no branch and leave both
            // rearviews untouched.
            if (data.Value == (short)ReplayRearviewsCommon.RearviewActions.LeftOn)
                rearviewService.SwitchLeftRearviews(true);
            if (data.Value == (short)ReplayRearviewsCommon.RearviewActions.LeftOff)
                rearviewService.SwitchLeftRearviews(false);

            if (data.Value == (short)ReplayRearviewsCommon.RearviewActions.RightOn)
                rearviewService.SwitchRightRearviews(true);
            if (data.Value == (short)ReplayRearviewsCommon.RearviewActions.RightOff)
                rearviewService.SwitchRightRearviews(false);
        }
    }
}
