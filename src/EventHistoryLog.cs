using System;

/// <summary>
/// An event of the driving (vehicle, traffic, orchestrator), by the codes of TellaDor.EventLog.
/// </summary>
[Serializable]
public class EventHistoryLog : EventHistory
{
    public EventHistoryLog() { }

    public EventHistoryLog(int id) : base(id) { }
}
