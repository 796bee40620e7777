using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Reads parameter files: a root element holding one Param element per key, the form
    /// ProductModelFromFile.Save writes.
    /// </summary>
    public static class ParamUtils
    {
        /// <summary>
        /// A data base file of type T: plain XML in the editor; in a build it is decrypted first.
        /// </summary>
        public static T LoadDBFile<T>(string path)
        {
            var readerSettings = new XmlReaderSettings { XmlResolver = null };
            XmlSerializer ser = new XmlSerializer(typeof(T));
            if (UnityEngine.Application.isEditor)
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    return (T)ser.Deserialize(XmlReader.Create(fs, readerSettings));
                }
            }
            using (StringReader sr = new StringReader(Encryption.ReadEncryptedFile_ToString(path)))
            {
                return (T)ser.Deserialize(XmlReader.Create(sr, readerSettings));
            }
        }

        /// <summary>
        /// Parameters of the file by key; when a key appears twice the later entry wins.
        /// </summary>
        public static Dictionary<string, Param> LoadParamFile(string path, string rootTag)
        {
            Param[] parameters;
            using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                var serializer = new XmlSerializer(typeof(Param[]), new XmlRootAttribute { ElementName = rootTag });
                parameters = (Param[])serializer.Deserialize(XmlReader.Create(fileStream, new XmlReaderSettings { XmlResolver = null }));
            }

            var result = new Dictionary<string, Param>(parameters.Length);
            foreach (Param p in parameters)
            {
                result[p.key] = p;
            }
            return result;
        }
    }
}
