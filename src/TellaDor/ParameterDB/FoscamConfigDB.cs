using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using TellaDor.Configuration;
using UnityEngine;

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

        /// <summary>
        /// In the editor the file is plain XML; in a build it is decrypted first.
        /// </summary>
        public static FoscamConfigDB LoadConfigFile(string configFilePath)
        {
            var readerSettings = new XmlReaderSettings { XmlResolver = null };
            XmlSerializer ser = new XmlSerializer(typeof(FoscamConfigDB));
            if (Application.isEditor)
            {
                using (FileStream fs = new FileStream(configFilePath, FileMode.Open, FileAccess.Read))
                {
                    return (FoscamConfigDB)ser.Deserialize(XmlReader.Create(fs, readerSettings));
                }
            }
            using (StringReader sr = new StringReader(Encryption.ReadEncryptedFile_ToString(configFilePath)))
            {
                return (FoscamConfigDB)ser.Deserialize(XmlReader.Create(sr, readerSettings));
            }
        }
    }
}
