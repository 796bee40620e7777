using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace TellaDor.HUD
{
    /// <summary>
    /// The monitors of ConfigurationMonitors.xml:
    /// &lt;MonitorCollection&gt;&lt;Monitors&gt;&lt;Monitor id="0" posX="0" posY="0" scaleX="0" scaleY="0"/&gt;...
    /// </summary>
    [XmlRoot("MonitorCollection")]
    public class HMonitorContainer
    {
        [XmlArray("Monitors")]
        [XmlArrayItem("Monitor")]
        public List<HMonitor> Monitors = new List<HMonitor>();

        /// <summary>
        /// Reads the file when it exists; every monitor id below numMonitors that it does not list
        /// gets an entry with no offset.
        /// </summary>
        public static HMonitorContainer LoadConfigFile(string path, int numMonitors)
        {
            HMonitorContainer container = new HMonitorContainer();

            if (File.Exists(path))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(HMonitorContainer));
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { XmlResolver = null }))
                {
                    container = (HMonitorContainer)serializer.Deserialize(reader);
                }
            }

            for (int i = 0; i < numMonitors; i++)
            {
                string id = i.ToString();
                if (!container.Monitors.Exists(monitor => monitor.id == id))
                {
                    container.Monitors.Add(new HMonitor { id = id });
                }
            }

            return container;
        }
    }
}
