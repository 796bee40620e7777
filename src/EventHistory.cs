using System;

/// <summary>
/// One entry of an exercise's event log as the results record it (written into the session-end
/// message); its kinds (vehicle events, breakdowns, environment changes) carry their own fields.
/// </summary>
[Serializable]
public abstract class EventHistory
{
}
