/*
 * Replays bus stop events: Fill fills and Release releases all bus stops through the traffic
 * service, while None and any other value do nothing.
 */
using TellaDor.Services.Replay.DataTypes;
using System.IO;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficBusStopsPlayer : ReplayBasePlayer<ReplayEnumData>
    {
        [Inject]
        ITrafficService trafficService;

        public override void InitPlayer() { }

        /// <summary>
        /// This recorder stores no default data.
        /// </summary>
        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            ReplayEnumData data = RecordData.Get(index);

            if (data.Value == (short)ReplayTrafficBusStopsCommon.TrafficActions.Fill)
                trafficService.FillAllBusStops();
            if (data.Value == (short)ReplayTrafficBusStopsCommon.TrafficActions.Release)
                trafficService.ReleaseAllBusStops();
        }
    }
}
