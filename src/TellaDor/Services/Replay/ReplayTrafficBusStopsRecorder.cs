/*
 * Queues bus stop fill and release events raised by the traffic service and writes one queued
 * action per recording until the queue is empty. Init subscribes and queues a None entry, and
 * Dispose unsubscribes.
 */
using System.Collections.Generic;
using Zenject;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayTrafficBusStopsRecorder : ReplayBaseRecorder
    {
        [Inject]
        ITrafficService trafficService;
        Queue<ReplayEnumData> statusToSave = new Queue<ReplayEnumData>();

        public override RecorderID ID
        {
            get { return RecorderID.TRAFFIC_BUSSTOPS; }
        }

        protected override void Init()
        {
            trafficService.OnFillBusStops += OnFill;
            trafficService.OnReleaseBusStops += OnRelease;

            SaveStatus(ReplayTrafficBusStopsCommon.TrafficActions.None);
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            // Needs HasToRecord to have returned true first, since Queue.Dequeue throws when the
            // queue is empty.
            statusToSave.Dequeue().Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return statusToSave.Count > 0;
        }

        protected override void Dispose()
        {
            trafficService.OnFillBusStops -= OnFill;
            trafficService.OnReleaseBusStops -= OnRelease;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        void OnFill()
        {
            SaveStatus(ReplayTrafficBusStopsCommon.TrafficActions.Fill);
        }

        void OnRelease()
        {
            SaveStatus(ReplayTrafficBusStopsCommon.TrafficActions.Release);
        }

        void SaveStatus(ReplayTrafficBusStopsCommon.TrafficActions action)
        {
            // Each event adds exactly one entry, so two events between recordings are written on
            // two consecutive recordings in arrival order.
            statusToSave.Enqueue(new ReplayEnumData((short)action));
        }
    }
}
