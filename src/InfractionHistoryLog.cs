using System;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using System.Xml.Serialization;

/// <summary>
/// One infraction of an exercise as the results record it (written into the session-end message):
/// its id, when it happened and its text. The text is the infraction's locution key, or its
/// localised text when a localisation is given.
/// </summary>
[Serializable]
public class InfractionHistoryLog
{
    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to read the record back.
    /// </summary>
    public InfractionHistoryLog() { }

    public InfractionHistoryLog(InfractionEventData infraction)
    {
        InfractionErrorId = infraction.Id.ToString();
        // Local time, formatted like the remote log's timestamps (20240131235959).
        InfractionTime = string.Format("{0:yyyyMMddHHmmss}", DateTime.Now);
        InfractionBody = infraction.LocutionKey;
    }

    public InfractionHistoryLog(InfractionEventData infraction, ILocalizationService localization) : this(infraction)
    {
        InfractionBody = localization.Get(infraction.LocutionKey);
    }

    [XmlElement("INFRACTION_ID")]
    public virtual string InfractionErrorId { get; set; }

    [XmlElement("INFRACTION_TIME")]
    public virtual string InfractionTime { get; set; }

    [XmlElement("INFRACTION_BODY")]
    public virtual string InfractionBody { get; set; }
}
