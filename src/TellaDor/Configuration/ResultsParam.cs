using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Results entry (infractions, praxis errors, statistics) with its display colour and the
    /// descriptions of its values by id; key and value come from BaseParam.
    /// </summary>
    public class ResultsParam : BaseParam
    {
        [SerializeField]
        private string _title;
        [SerializeField]
        private string _color;

        [SerializeField]
        private List<ResultsParamValue> _values = new List<ResultsParamValue>();

        [XmlAttribute("title")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// HTML colour string, e.g. "#FF0000".
        /// </summary>
        [XmlAttribute("color")]
        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }

        [XmlArrayItem]
        public ResultsParamValue[] Values
        {
            get { return _values.ToArray(); }
            set { _values = value.ToList(); }
        }

        /// <summary>
        /// Description of the value with the given id, or null when no value has it.
        /// </summary>
        public string GetDescriptionById(string id)
        {
            ResultsParamValue found = _values.FirstOrDefault(v => v.ID == id);
            return found != null ? found.Description : null;
        }
    }
}
