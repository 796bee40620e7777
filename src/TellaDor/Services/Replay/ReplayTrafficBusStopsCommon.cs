/*
 * Bus stop actions stored as short values in replay records.
 */
namespace TellaDor.Services.Replay
{
    public class ReplayTrafficBusStopsCommon
    {
        public enum TrafficActions : short
        {
            Fill,
            Release,
            None
        }
    }
}
