using System;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Category the parameters of the library are grouped under; the title is a localisation key.
    /// </summary>
    [Serializable]
    public class ParamCategory
    {
        [XmlAttribute("title")]
        public string Title { get; set; }
    }
}
