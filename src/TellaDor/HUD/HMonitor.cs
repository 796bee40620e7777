using System.Xml.Serialization;

namespace TellaDor.HUD
{
    /// <summary>
    /// One entry of ConfigurationMonitors.xml: the offset and extra scale set for the HUD monitor
    /// with this id ("0", "1", ...). Values are kept as written and parsed by the GUI service.
    /// </summary>
    public class HMonitor
    {
        [XmlAttribute] public string id;
        [XmlAttribute] public string posX = "0";
        [XmlAttribute] public string posY = "0";
        [XmlAttribute] public string scaleX = "0";
        [XmlAttribute] public string scaleY = "0";
    }
}
