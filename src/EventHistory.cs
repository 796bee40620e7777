using System;
using System.Xml.Serialization;

/// <summary>
/// One event of the exercise as the results keep it: its event code, the time it was logged and
/// its text. The kinds of event derive from it and are written under the same element names.
/// </summary>
[Serializable]
public abstract class EventHistory
{
    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to read the record back.
    /// </summary>
    protected EventHistory() { }

    protected EventHistory(int id)
    {
        Id = id.ToString();
        Time = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);
    }

    [XmlElement("EVENT_ID")]
    public string Id { get; set; }

    [XmlElement("EVENT_TIME")]
    public string Time { get; set; }

    [XmlElement("EVENT_BODY")]
    public string Body { get; set; }

    public override string ToString()
    {
        return string.Format("[{0}: Id={1}, Time={2}, Body={3}]", GetType().Name, Id, Time, Body);
    }
}
