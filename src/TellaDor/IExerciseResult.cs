/*
 * Exercise outcome: an infraction log list, an event history list and a string statistics map.
 */
using System.Collections.Generic;

namespace TellaDor
{
    public interface IExerciseResult
    {
        List<InfractionHistoryLog> Infractions { get; set; }
        List<EventHistory> Events { get; set; }
        Dictionary<string, string> Statistics { get; set; }
    }
}
