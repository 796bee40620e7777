/*
 * Holds the title, description and value of one option of an exercise parameter. They live in
 * private fields that Unity serializes, and properties expose them, which XmlSerializer maps to
 * the title, description and value attributes of the element. XmlSerializer uses the parameterless
 * constructor and then sets the attributes through the properties.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
    /// <summary>
    /// One selectable value of an exercise parameter; the title is a localisation key.
    /// </summary>
    [Serializable]
    public class ExerciseParamValue
    {
        /// <summary>
        /// Unity serializes these fields, while XML goes through the properties, and both reach the
        /// same storage, so either format sees the same values.
        /// </summary>
        [SerializeField]
        private string _title;
        [SerializeField]
        private string _description;
        [SerializeField]
        private string _val;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before it
        /// fills in the attributes.
        /// </summary>
        public ExerciseParamValue() { }

        public ExerciseParamValue(string title, string description, string value)
        {
            this.Title = title;
            this.Description = description;
            this.Value = value;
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

        /// <summary>
        /// The value is kept as a string, whatever type the parameter has.
        /// </summary>
        [XmlAttribute("value")]
        public string Value
        {
            get { return _val; }
            set { _val = value; }
        }
    }
}
