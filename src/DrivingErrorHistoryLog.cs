/*
 * Stores a driving-error record by reusing the infraction history log and overriding its three
 * text properties so they serialize to XML under driving-error element names.
 */
using TellaDor.Services;
using TellaDor.Services.Infraction;
using System.Xml.Serialization;

[System.Serializable]
public class DrivingErrorHistoryLog : InfractionHistoryLog
{
    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to create instances when reading XML.
    /// </summary>
    public DrivingErrorHistoryLog() { }
    public DrivingErrorHistoryLog(InfractionEventData infraction) : base(infraction) { }

    public DrivingErrorHistoryLog(InfractionEventData infraction, ILocalizationService localization) : base(infraction, localization) { }
 
    /// <summary>
    /// The attributes on these overrides set this type's XML element names.
    /// </summary>
    [XmlElement("DRIVING_ERROR_ID")]
    public override string InfractionErrorId { get; set; }

    [XmlElement("DRIVING_ERROR_TIME")]
    public override string InfractionTime { get; set; }

    [XmlElement("DRIVING_ERROR_BODY")]
    public override string InfractionBody { get; set; }

    public override string ToString()
    {
        return string.Format("[DrivingErrorHistoryLog: InfractionErrorId={0}, InfractionTime={1}, InfractionBody={2}]", InfractionErrorId, InfractionTime, InfractionBody);
    }
}
