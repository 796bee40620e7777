using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using TellaDor.Configuration;
using UnityEngine;

namespace TellaDor.ParameterDB
{
    /// <summary>
    /// Results library: one entry per results table (infractions, praxis errors, statistics).
    /// </summary>
    [Serializable]
    [XmlRoot("ResultDB")]
    public class ResultDB
    {
        private List<ResultsParam> _parameters = new List<ResultsParam>();

        [XmlArrayItem]
        public List<ResultsParam> Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        /// <summary>
        /// In the editor the file is plain XML; in a build it is decrypted first.
        /// </summary>
        public static ResultDB LoadConfigFile(string configFilePath)
        {
            var readerSettings = new XmlReaderSettings { XmlResolver = null };
            XmlSerializer ser = new XmlSerializer(typeof(ResultDB));
            if (Application.isEditor)
            {
                using (FileStream fs = new FileStream(configFilePath, FileMode.Open, FileAccess.Read))
                {
                    return (ResultDB)ser.Deserialize(XmlReader.Create(fs, readerSettings));
                }
            }
            using (StringReader sr = new StringReader(Encryption.ReadEncryptedFile_ToString(configFilePath)))
            {
                return (ResultDB)ser.Deserialize(XmlReader.Create(sr, readerSettings));
            }
        }
    }
}
