using System;

/// <summary>
/// A change of the environment.
/// </summary>
[Serializable]
public class EnvironmentHistoryLog : EventHistory
{
    /// <summary>
    /// Only read back by XmlSerializer, which needs a public parameterless constructor.
    /// </summary>
    public EnvironmentHistoryLog() { }
}
