using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TellaDor.Configuration;

namespace TellaDor.ParameterDB
{
    /// <summary>
    /// Login details of the network cameras, one entry per simulator serial number.
    /// </summary>
    [Serializable]
    [XmlRoot("FoscamConfigDB")]
    public class FoscamConfigDB
    {
        private Dictionary<string, FoscamConfigParam> _parametersDictionary = new Dictionary<string, FoscamConfigParam>();

        /// <summary>
        /// Null when no camera is set for the serial number.
        /// </summary>
        public FoscamConfigParam GetParamByID(string id)
        {
            FoscamConfigParam param;
            return _parametersDictionary.TryGetValue(id, out param) ? param : null;
        }

        /// <summary>
        /// Assigning the array indexes it by key; a repeated key keeps its last entry.
        /// </summary>
        [XmlArrayItem]
        public FoscamConfigParam[] Parameters
        {
            get { return _parametersDictionary.Values.ToArray(); }
            set { _parametersDictionary = value.GroupBy(p => p.key).ToDictionary(g => g.Key, g => g.Last()); }
        }

        public static FoscamConfigDB LoadConfigFile(string configFilePath)
        {
            return ParamUtils.LoadDBFile<FoscamConfigDB>(configFilePath);
        }
    }
}
