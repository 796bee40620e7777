using System;

/// <summary>
/// A breakdown of the vehicle, by the codes of SocratesBreakdownID.
/// </summary>
[Serializable]
public class BreakdownHistoryLog : EventHistory
{
    /// <summary>
    /// Only read back by XmlSerializer, which needs a public parameterless constructor.
    /// </summary>
    public BreakdownHistoryLog() { }
}
