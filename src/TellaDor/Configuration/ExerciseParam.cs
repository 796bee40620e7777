using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Exercise parameter of the parameter library, written as XML attributes, with its category,
    /// an optional alias it is also found by, and its selectable values; key and value come from
    /// BaseParam.
    /// </summary>
    public class ExerciseParam : BaseParam
    {
        [SerializeField]
        private string _title;
        [SerializeField]
        private string _description;
        [SerializeField]
        private string _category;
        [SerializeField]
        private string _alias;

        [SerializeField]
        private List<ExerciseParamValue> _values = new List<ExerciseParamValue>();

        public ExerciseParam() : base() { }

        public ExerciseParam(string key, string value, string title, string description) : base(key, value)
        {
            this.Title = title;
            this.Description = description;
        }

        [XmlAttribute("title")]
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        [XmlAttribute("description")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [XmlAttribute("category")]
        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        [XmlAttribute("alias")]
        public string Alias
        {
            get { return _alias; }
            set { _alias = value; }
        }

        [XmlArrayItem]
        public ExerciseParamValue[] Values
        {
            get { return _values.ToArray(); }
            set { _values = value.ToList(); }
        }

        /// <summary>
        /// Copy of each value, so edits to a cloned parameter do not reach the library entry.
        /// </summary>
        public ExerciseParamValue[] ClonedValues
        {
            get { return _values.Select(v => new ExerciseParamValue(v.Title, v.Description, v.Value)).ToArray(); }
        }
    }
}
