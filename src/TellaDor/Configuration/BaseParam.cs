using System;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Key and value shared by every kind of parameter, written as XML attributes.
    /// </summary>
    [Serializable]
    public class BaseParam
    {
        [XmlAttribute("key")]
        public string key;

        [XmlAttribute("value")]
        public string value;

        public BaseParam() { }

        public BaseParam(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }
}
