/*
 * Root of the results library as an XML document whose root element is ResultDB. LoadConfigFile
 * hands the path to ParamUtils.LoadDBFile and returns the ResultDB it produces. The Parameters
 * list then holds one ResultsParam for each results table.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TellaDor.Configuration;

namespace TellaDor.ParameterDB
{
    /// <summary>
    /// Results library: one entry per results table (infractions, praxis errors, statistics).
    /// </summary>
    [Serializable]
    [XmlRoot("ResultDB")]
    public class ResultDB
    {
        /// <summary>
        /// The list starts empty, so a new ResultDB already has a list to add to. The setter can
        /// replace it, including with null.
        /// </summary>
        private List<ResultsParam> _parameters = new List<ResultsParam>();

        /// <summary>
        /// With no name given, each item element takes the name of the ResultsParam type.
        /// </summary>
        [XmlArrayItem]
        public List<ResultsParam> Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        public static ResultDB LoadConfigFile(string configFilePath)
        {
            return ParamUtils.LoadDBFile<ResultDB>(configFilePath);
        }
    }
}
