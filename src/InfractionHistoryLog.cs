using System;
using System.Xml.Serialization;
using TellaDor.Services;
using TellaDor.Services.Infraction;

/// <summary>
/// One infraction of the exercise as the results keep it: the infraction's code padded to three
/// digits (the form the results tables look it up by), the time it was logged and its text, the
/// localised locution when a localisation is given, else the locution key. The results hold its
/// kinds (DrivingErrorHistoryLog), which are the ones written out.
/// </summary>
[Serializable]
public class InfractionHistoryLog
{
    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to read the record back.
    /// </summary>
    public InfractionHistoryLog() { }

    public InfractionHistoryLog(InfractionEventData infraction) : this(infraction, null) { }

    public InfractionHistoryLog(InfractionEventData infraction, ILocalizationService localization)
    {
        InfractionErrorId = ((int)infraction.Id).ToString("000");
        InfractionTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);
        InfractionBody = ObjectUtil.IsNotNull(localization) ? localization.Get(infraction.LocutionKey) : infraction.LocutionKey;
    }

    /// <summary>
    /// The kinds of infraction record name the elements these are saved under, by overriding
    /// them with their own attributes (XmlSerializer refuses an override whose attributes differ
    /// from serialised ones of the base).
    /// </summary>
    [XmlIgnore]
    public virtual string InfractionErrorId { get; set; }

    [XmlIgnore]
    public virtual string InfractionTime { get; set; }

    [XmlIgnore]
    public virtual string InfractionBody { get; set; }

    public override string ToString()
    {
        return string.Format("[InfractionHistoryLog: InfractionErrorId={0}, InfractionTime={1}, InfractionBody={2}]", InfractionErrorId, InfractionTime, InfractionBody);
    }
}
