/*
 * Delegate receiving a bus stop event type together with the affected IBusStop.
 */
namespace TellaDor.Services
{
    public delegate void BusStopEventHandler(TBusStopEventType e, IBusStop busStop);
}
