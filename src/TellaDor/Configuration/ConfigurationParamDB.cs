/*
 * Holds configuration parameters in a list, which XML serialization reads and writes, alongside a
 * dictionary keyed by each parameter's key for fast lookup. It also loads and saves that database
 * as XML. The Parameters setter, which the serializer assigns on load, rebuilds the dictionary,
 * while AddParameter and RemoveParameter update both stores together. Outside the Unity editor the
 * file on disk is encrypted: loading decrypts it to a string before parsing, and saving writes
 * plain XML first and then encrypts the same path.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using System.Xml;

namespace TellaDor.Configuration
{
    [Serializable()]
    [XmlRoot("ConfigurationParamDB")]
    public class ConfigurationParamDB
    {
        /// <summary>
        /// Backs the serialized Parameters array and keeps insertion order.
        /// </summary>
        private List<ConfigurationParam> _parameters;

        /// <summary>
        /// Created in the constructor and rebuilt in the Parameters setter.
        /// </summary>
        private Dictionary<string, ConfigurationParam> _parametersDictionary;

        public ConfigurationParamDB()
        {
            _parameters = new List<ConfigurationParam>();
            _parametersDictionary = new Dictionary<string, ConfigurationParam>();
        }

        /// <summary>
        /// Returns the stored instance itself, so changes made through it show in the database; an
        /// unknown id gives null rather than an exception.
        /// </summary>
        public ConfigurationParam GetParamByID(string id)
        {
            if (_parametersDictionary.ContainsKey(id))
            {
                return _parametersDictionary[id];
            }
            return null;
        }

        /// <summary>
        /// Returns a new ConfigurationParam built from the stored one's key, value, title and
        /// description, with Values taken from its ClonedValues, rather than the stored instance;
        /// an unknown id gives null.
        /// </summary>
        public ConfigurationParam GetClonedParamByID(string id)
        {
            if (_parametersDictionary.ContainsKey(id))
            {
                var newParameter = new ConfigurationParam(_parametersDictionary[id].key, _parametersDictionary[id].value, _parametersDictionary[id].Title, _parametersDictionary[id].Description) {
                    Values = _parametersDictionary[id].ClonedValues
                    };
                
                return newParameter;
            }
            return null;
        }

        [SerializeField]
        [XmlArrayItem]
        public ConfigurationParam[] Parameters
        {
            set
            {
                // Copies the incoming array into the list; the getter likewise returns a new
                // array, so editing a returned array does not change the database.
                _parameters = value.ToList();

                if (_parametersDictionary == null)
                {
                    _parametersDictionary = new Dictionary<string, ConfigurationParam>();
                }
                else
                {
                    _parametersDictionary.Clear();
                }
                foreach (var param in _parameters)
                {
                    // Dictionary.Add throws on a repeated key, so loading two parameters that
                    // share a key raises an exception here, whereas AddParameter replaces the
                    // lookup entry instead.
                    _parametersDictionary.Add(param.key, param);
                }
            }
            get
            {
                return _parameters.ToArray();
            }
        }

        /// <summary>
        /// Add and Remove update both the list and the lookup used by GetParamByID.
        /// </summary>
        public void AddParameter(ConfigurationParam p)
        {
            _parameters.Add(p);
            // Indexer assignment replaces any entry with the same key, so a second parameter with
            // an existing key takes over the lookup while both stay in the list.
            _parametersDictionary[p.key] = p;
        }

        public void RemoveParameter(ConfigurationParam p)
        {
            // The lookup entry is dropped only when the list actually held this instance.
            if (_parameters.Remove(p))
            {
                _parametersDictionary.Remove(p.key);
            }
        }

        public static ConfigurationParamDB LoadConfigFile(string configFilePath)
        {
            var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            // In the editor the file is read as plain XML; both branches prohibit DTDs and set no
            // resolver.
            if (Application.isEditor)
            {
                var fileStream = new FileStream(configFilePath, FileMode.Open);
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ConfigurationParamDB));
                ConfigurationParamDB result = (ConfigurationParamDB)xmlSerializer.Deserialize(XmlReader.Create(fileStream, readerSettings));
                fileStream.Close();
                return result;
            }
            // Everywhere else the whole file is decrypted into a string and parsed from memory.
            var sr = Encryption.ReadEncryptedFile_ToString(configFilePath);
            var reader = new StringReader(sr);
            XmlSerializer deserializer = new XmlSerializer(typeof(ConfigurationParamDB));
            ConfigurationParamDB db = (ConfigurationParamDB)deserializer.Deserialize(XmlReader.Create(reader, readerSettings));
            reader.Close();
            return db;
        }

        public static void SaveConfigFile(ConfigurationParamDB db, string configFilePath)
        {
            var fileStream = new FileStream(configFilePath, FileMode.Create);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(ConfigurationParamDB));
            xmlSerializer.Serialize(fileStream, db);
            fileStream.Flush();
            fileStream.Close();
            // Encryption is given the same path as source and target, after the plain XML has been
            // flushed and the stream closed.
            if (!Application.isEditor)
            {
                Encryption.CreateEncryptedFile(configFilePath, configFilePath);
            }
        }
    }
}
