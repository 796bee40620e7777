/*
 * Defines parameter records that are saved to XML and a database that loads and saves them.
 * ConfigurationParam holds display metadata plus a list of ConfigurationParamValue options, and
 * can hand out copies of those options. ResultsParamValue is a similar record with a category and
 * a mini icon. ParamDB keeps ExerciseParam entries and categories, builds a lookup by key and
 * alias whenever Parameters is assigned, and reads or writes the whole set as an ExerciseParamDB
 * XML document. Outside the Unity editor it passes the file through Encryption.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    /// <summary>
    /// The private fields carry [SerializeField] for Unity, while the XML attribute names come from
    /// the properties. Renaming a property's XmlAttribute therefore changes the file format,
    /// whatever the field names are.
    /// </summary>
    public class ConfigurationParam : BaseParam
    {
        [SerializeField]
        private string _title;
        [SerializeField]
        private string _description;
        [SerializeField]
        private string _atlas;
        [SerializeField]
        private string _buttonAction;

        [SerializeField]
        private string _path;
        [SerializeField]
        private string _argument;

        /// <summary>
        /// Initialized inline, so AddValue and GetValue work on instances built by any constructor.
        /// The Values setter replaces this list wholesale.
        /// </summary>
        [SerializeField]
        private List<ConfigurationParamValue> _values = new List<ConfigurationParamValue>();

        public ConfigurationParam() : base() { }

        public ConfigurationParam(string key, string value) : base(key, value) { }

        /// <summary>
        /// Chains through the (key, value) constructor, so the base receives key and value before
        /// title and description are set.
        /// </summary>
        public ConfigurationParam(string key, string value, string title, string description) : this(key, value)
        {
            this.Title = title;
            this.Description = description;
        }
        public ConfigurationParam(string key, string value, string title, string description, string atlas) : this(key, value, title, description)
        {
            this.Atlas = atlas;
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

        [XmlAttribute("atlas")]
        public string Atlas
        {
            get { return _atlas; }
            set { _atlas = value; }
        }

        [XmlAttribute("buttonAction")]
        public string ButtonAction
        {
            get { return _buttonAction; }
            set { _buttonAction = value; }
        }

        [XmlAttribute("path")]
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }
        [XmlAttribute("argument")]        
        public string Argument
        {
            get { return _argument; }
            set { _argument = value; }
        }


        /// <summary>
        /// The getter returns a fresh array copy on each call. Replacing slots in that array does
        /// not alter the list, but the element objects are shared. The setter copies the given
        /// array into a new list, and ToList throws ArgumentNullException on null.
        /// </summary>
        [XmlArrayItem]
        [SerializeField]
        public ConfigurationParamValue[] Values
        {
            get { return _values.ToArray(); }
            set { _values = value.ToList(); }
        }
        /// <summary>
        /// Copies every value into a new ConfigurationParamValue field by field, so callers get
        /// objects they can edit without touching this param's values. ShowValueAs falls back to
        /// the title when it is empty, so the copy stores that fallback explicitly. For example, a
        /// value titled "Low" with no showValueAs becomes a clone whose showValueAs is "Low".
        /// </summary>
        public ConfigurationParamValue[] ClonedValues
        {
            get {
                ConfigurationParamValue[] clones = new ConfigurationParamValue[_values.Count];
                int i = 0;
                foreach(ConfigurationParamValue at in _values)
                {
                    clones[i] = new ConfigurationParamValue(at.ID, at.Title, at.Description, at.Value, at.ShowValueAs, at.Icon, at.Atlas);
                    // ButtonAction is not a parameter of the seven-argument constructor, so it is
                    // copied separately.
                    clones[i].ButtonAction = at.ButtonAction;
                    i++;
                }
                return clones;
            }
        }

        public void AddValue(ConfigurationParamValue exerciseParamValue)
        {
            _values.Add(exerciseParamValue);
        }
        public void AddValue(string title, string description, string value, string showValueAs, string icon, string atlas)
        {
            _values.Add(new ConfigurationParamValue(title, description, value, showValueAs, icon, atlas));
        }

        /// <summary>
        /// List.Remove relies on Equals, which ConfigurationParamValue does not override. Only the
        /// same instance is removed, and only its first occurrence.
        /// </summary>
        public void RemoveValue(ConfigurationParamValue exerciseParamValue)
        {
            _values.Remove(exerciseParamValue);
        }

        /// <summary>
        /// A linear scan that compares current-culture lowercase forms and returns the first
        /// matching value, or null when nothing matches. For example, "HIGH" finds a stored "high".
        /// A null argument or a stored null Value throws NullReferenceException at ToLower.
        /// </summary>
        public ConfigurationParamValue GetValue(string value)
        {
            ConfigurationParamValue exValue = null;
            bool found = false;
            // The found flag stops the loop at the first match, so when values are duplicated the
            // earlier entry wins.
            for (int i = 0; i < _values.Count && !found; i++)
            {
                ConfigurationParamValue exVal = _values[i];
                if (exVal.Value.ToLower() == value.ToLower())
                {
                    exValue = exVal;
                    found = true;
                }
            }
            return exValue;
        }
    }

    /// <summary>
    /// One selectable option of a ConfigurationParam. Each constructor chains down to the
    /// six-argument one; the longer ones add atlas and then buttonAction.
    /// </summary>
    [Serializable]
    public class ConfigurationParamValue
    {
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _title;
        [SerializeField]
        private string _description;
        /// <summary>
        /// Unlike the other fields, _val is protected, so subclasses can reach the stored value
        /// directly.
        /// </summary>
        [SerializeField]
        protected string _val;
        [SerializeField]
        private string _showValueAs;
        [SerializeField]
        private string _icon;
        [SerializeField]
        private string _atlas;
        [SerializeField]
        private string _buttonAction;

        public ConfigurationParamValue() : base() { }

        public ConfigurationParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas, string buttonAction) : this(id, title, description, value, showValueAs, icon, atlas)
        {
            this.ButtonAction = buttonAction;
        }

        public ConfigurationParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas) : this(id, title, description, value, showValueAs, icon)
        {
            this.Atlas = atlas;
        }

        public ConfigurationParamValue(string id, string title, string description, string value, string showValueAs, string icon)
        {
            this.ID = id;
            this.Title = title;
            this.Description = description;
            this.Value = value;
            this.ShowValueAs = showValueAs;
            this.Icon = icon;
        }

        [XmlAttribute("id")]
        public string ID
        {
            get { return _id; }
            set { _id = value; }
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

        [XmlAttribute("value")]
        public string Value
        {
            get { return _val; }
            set { _val = value; }
        }

        /// <summary>
        /// Reading falls back to Title when no display text is set. XmlSerializer reads through
        /// this getter, so a saved file writes the title into showValueAs, and reloading then
        /// stores it as an explicit value.
        /// </summary>
        [XmlAttribute("showValueAs")]
        public string ShowValueAs
        {
            get { return string.IsNullOrEmpty(_showValueAs) ? _title : _showValueAs; }
            set { _showValueAs = value; }
        }

        [XmlAttribute("icon")]
        public string Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        [XmlAttribute("atlas")]
        public string Atlas
        {
            get { return _atlas; }
            set { _atlas = value; }
        }

        [XmlAttribute("buttonAction")]
        public string ButtonAction
        {
            get { return _buttonAction; }
            set { _buttonAction = value; }
        }
    }
    /// <summary>
    /// Same shape as ConfigurationParamValue, but with MiniIcon in place of Icon, a Category, and
    /// no ButtonAction. The constructors' icon argument lands in MiniIcon, and Category is set only
    /// through its property.
    /// </summary>
    [Serializable]
    public class ResultsParamValue
    {
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _title;
        [SerializeField]
        private string _description;
        [SerializeField]
        protected string _val;
        [SerializeField]
        private string _showValueAs;
        [SerializeField]
        private string _miniIcon;
        [SerializeField]
        private string _atlas;
        [SerializeField]
        private string _category;

        public ResultsParamValue() : base() { }

        public ResultsParamValue(string id, string title, string description, string value, string showValueAs, string icon)
        {
            this.ID = id;
            this.Title = title;
            this.Description = description;
            this.Value = value;
            this.ShowValueAs = showValueAs;
            this.MiniIcon = icon;
        }

        public ResultsParamValue(string id, string title, string description, string value, string showValueAs, string icon, string atlas) : this(id, title, description, value, showValueAs, icon)
        {
            this.Atlas = atlas;
        }

        [XmlAttribute("id")]
        public string ID
        {
            get { return _id; }
            set { _id = value; }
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

        [XmlAttribute("value")]
        public string Value
        {
            get { return _val; }
            set { _val = value; }
        }
        
        /// <summary>
        /// Same title fallback, and the same effect on saved files, as
        /// ConfigurationParamValue.ShowValueAs.
        /// </summary>
        [XmlAttribute("showValueAs")]
        public string ShowValueAs
        {
            get { return string.IsNullOrEmpty(_showValueAs) ? _title : _showValueAs; }
            set { _showValueAs = value; }
        }

        [XmlAttribute("miniIcon")]
        public string MiniIcon
        {
            get { return _miniIcon; }
            set { _miniIcon = value; }
        }

        [XmlAttribute("atlas")]
        public string Atlas
        {
            get { return _atlas; }
            set { _atlas = value; }
        }

        [XmlAttribute("category")]
        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }
    }

    public class FoscamConfigParam : BaseParam
    {
        [SerializeField]
        private string _user;
        [SerializeField]
        private string _password;
        [SerializeField]
        private string _ip;
        [SerializeField]
        private string _port;

        public FoscamConfigParam() : base() { }
        
        /// <summary>
        /// Calls the parameterless base constructor implicitly, then assigns the inherited key
        /// field directly rather than going through a base (key, value) constructor.
        /// </summary>
        public FoscamConfigParam(string key, string user, string password, string ip, string port)
        {
            this.key = key;
            this.User = user;
            this.Password = password;
            this.Ip = ip;
            this.Port = port;
        }

        [XmlAttribute("user")]
        public string User
        {
            get { return _user; }
            set { _user = value; }
        }
        
        [XmlAttribute("password")]
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
        
        [XmlAttribute("ip")]
        public string Ip
        {
            get { return _ip; }
            set { _ip = value; }
        }

        [XmlAttribute("port")]
        public string Port
        {
            get { return _port; }
            set { _port = value; }
        }
    }

    /// <summary>
    /// Root of the exercise parameter XML. The lookup dictionary is not serialized; it exists only
    /// after the Parameters setter has run, which happens when XmlSerializer reads the array.
    /// </summary>
    [Serializable]
    [XmlRoot("ExerciseParamDB")]
    public class ParamDB
    {
        private List<ExerciseParam> _parameters;
        private List<ParamCategory> _categories;

        /// <summary>
        /// Maps each key and each non-empty alias to its parameter. Only the Parameters setter
        /// fills it, so AddParameter and RemoveParameter do not change what GetParamByID finds.
        /// </summary>
        private Dictionary<string, ExerciseParam> _parametersDictionary;

        public ParamDB()
        {
            _parameters = new List<ExerciseParam>();
            _categories = new List<ParamCategory>();
        }

        /// <summary>
        /// Throws NullReferenceException if called before Parameters has been assigned, because the
        /// dictionary is created there. Returns null for an unknown id or alias.
        /// </summary>
        public ExerciseParam GetParamByID(string id)
        {
            if (_parametersDictionary.ContainsKey(id))
                return _parametersDictionary[id];
            else
                return null;
        }

        /// <summary>
        /// Builds a new ExerciseParam from the stored entry's key, value, title, description,
        /// category and alias. It assigns the entry's ClonedValues rather than its Values, and
        /// returns null for an unknown id or alias.
        /// </summary>
        public ExerciseParam GetClonedParamByID(string id)
        {
            if (_parametersDictionary.ContainsKey(id))
                return new ExerciseParam(_parametersDictionary[id].key, _parametersDictionary[id].value, _parametersDictionary[id].Title, _parametersDictionary[id].Description)
                {
                    Category = _parametersDictionary[id].Category,
                    Alias = _parametersDictionary[id].Alias,
                    Values = _parametersDictionary[id].ClonedValues
                };
            else
                return null;
        }

        [XmlArrayItem]
        [SerializeField]
        public ExerciseParam[] Parameters
        {
            get { return _parameters.ToArray(); }
            // Rebuilds the lookup from scratch on each assignment. A key is added only if absent,
            // so among duplicate keys the first parameter wins. An alias overwrites any existing
            // entry, so it can displace a key or an earlier alias. Example: A with key "x", then B
            // with key "y" and alias "x", leaves both "x" and "y" pointing at B. A null array
            // throws ArgumentNullException at ToList.
            set
            {
                _parameters = value.ToList();
                if (_parametersDictionary == null)
                {
                    _parametersDictionary = new Dictionary<string, ExerciseParam>();
                }
                _parametersDictionary.Clear();
                foreach (ExerciseParam p in _parameters)
                {
                    if (!_parametersDictionary.ContainsKey(p.key))
                        _parametersDictionary.Add(p.key, p);


                    if (!string.IsNullOrEmpty(p.Alias))
                    {
                        if (_parametersDictionary.ContainsKey(p.Alias))
                            _parametersDictionary[p.Alias] = p;
                        else
                            _parametersDictionary.Add(p.Alias, p);

                    }

                }
            }
        }

        /// <summary>
        /// The getter hands out the live list, so callers can change it directly; the setter stores
        /// a copy of the given list.
        /// </summary>
        [XmlArrayItem]
        [SerializeField]
        public List<ParamCategory> Categories
        {
            get { return _categories; }
            set { _categories = value.ToList(); }
        }

        /// <summary>
        /// Category titles in list order. XmlIgnore keeps this derived view out of the file.
        /// </summary>
        [XmlIgnore()]
        public string[] StringCategories
        {
            get
            {
                return _categories.Select(x => x.Title).ToArray();
            }
        }

        public void AddParameter(ExerciseParam p)
        {
            _parameters.Add(p);
        }

        public void RemoveParameter(ExerciseParam p)
        {
            _parameters.Remove(p);
        }

        /// <summary>
        /// The duplicate check uses ParamCategory's Equals, so an equal category is not added a
        /// second time.
        /// </summary>
        public void AddCategory(ParamCategory category)
        {
            if (!_categories.Contains(category))
                _categories.Add(category);
        }

        public void RemoveCategory(ParamCategory category)
        {
            _categories.Remove(category);
        }

        /// <summary>
        /// In the Unity editor the file is read as plain XML, and FileMode.Open throws if it is
        /// missing. In a player build the text comes from Encryption.ReadEncryptedFile_ToString and
        /// is parsed from memory. Both paths set XmlResolver to null, so the reader does not fetch
        /// external resources the document references.
        /// </summary>
        public static ParamDB LoadConfigFile(string configFilePath)
        {
            if (Application.isEditor)
            {
                FileStream fs = new FileStream(configFilePath, FileMode.Open);
                XmlSerializer ser = new XmlSerializer(typeof(ParamDB));
                ParamDB configObject = (ParamDB)ser.Deserialize(XmlReader.Create(fs, new XmlReaderSettings { XmlResolver = null }));
                fs.Close();
                return configObject;
            }
            else
            {
                string text = Encryption.ReadEncryptedFile_ToString(configFilePath);
                StringReader sr = new StringReader(text);
                XmlSerializer ser = new XmlSerializer(typeof(ParamDB));
                ParamDB configObject = (ParamDB)ser.Deserialize(XmlReader.Create(sr, new XmlReaderSettings { XmlResolver = null }));
                sr.Close();
                return configObject;
            }
        }
        /// <summary>
        /// FileMode.Create overwrites any existing file with plain XML. The stream is flushed and
        /// closed before Encryption.CreateEncryptedFile runs, so the complete XML is on disk when
        /// that call reads it. Outside the editor, that call uses the same path for source and
        /// target.
        /// </summary>
        public static void SaveConfigFile(ParamDB db, string configFilePath)
        {
            FileStream fsSave = new FileStream(configFilePath, FileMode.Create);
            XmlSerializer serSave = new XmlSerializer(typeof(ParamDB));
            serSave.Serialize(fsSave, db);
            fsSave.Flush();
            fsSave.Close();

            if (!Application.isEditor)
            {
                Encryption.CreateEncryptedFile(configFilePath, configFilePath);
            }
        }
    }
}
