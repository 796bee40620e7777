using System;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Product or exercise parameter: a key with one value, or with a list of values for the
    /// settings that hold several (messages, exercises, type lists).
    /// </summary>
    [Serializable]
    public class Param : BaseParam
    {
        [XmlArrayItem("value")]
        public string[] values;

        public Param() : base() { }
    }
}
