using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TellaDor.Exceptions;
using TellaDor.ParameterDB;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Configuration read from the files under Application.dataPath/configuration: the
    /// configuration data base names the product (Configuration_ProductModel), its country and
    /// language; the product model is that product's file merged with its root and country files;
    /// the parameter, template, result and camera data bases are shared by every product. The data
    /// bases are read decrypted outside the editor.
    /// </summary>
    public class ConfigurationFromFile : IConfiguration
    {
        #region Constants
        public const string CONFIGURATION_DB_FILE = "/configuration/configurationparamdb.xml";
        public const string PARAMETERS_DB_FILE = "/configuration/productparamdb.xml";
        public const string TEMPLATES_DB_FILE = "/configuration/exercisetemplatedb.xml";
        public const string RESULTS_DB_FILE = "/configuration/resultparamdb.xml";
        public const string FOSCAM_DB_FILE = "/configuration/foscamconfigdb.xml";

        public const string KEY_PRODUCT_MODEL = "Configuration_ProductModel";
        public const string KEY_COUNTRY = "Configuration_Country";
        public const string KEY_LANGUAGE = "Configuration_Language";
        public const string KEY_NETWORK_MODE = "Configuration_NetworkMode";

        /// <summary>
        /// Error group and code of a configuration fault, as the product bindings use.
        /// </summary>
        private const int ERROR_GROUP = 0;
        private const int ERROR_CODE = 100;
        #endregion

        #region Fields
        private ConfigurationParamDB _configurationParametersDB;
        private ProductModelFromFile _productModel;
        private ParamDB _simulationParametersDB;
        private ParamDB _originalSimParametersDB;
        private ResultDB _resultsParametersDB;
        private FoscamConfigDB _foscamConfigurationDB;
        private Dictionary<string, ExerciseTemplate> _exerciseTemplatesDB;
        private IConfigInstructor _configurationInstructor;
        private float _closePopupDefaultTimeout;
        #endregion

        #region Constructors
        /// <summary>
        /// The product and country named in the configuration data base.
        /// </summary>
        public ConfigurationFromFile() : this(null, null)
        {
        }

        /// <summary>
        /// The given product key (and country, when not null) replace the ones of the configuration
        /// data base, so Configuration_ProductModel reads the product in use.
        /// </summary>
        public ConfigurationFromFile(string productKey, string country = null)
        {
            string configurationPath = Application.dataPath;

            InitializeDefaultValues();

            _configurationParametersDB = ConfigurationParamDB.LoadConfigFile(configurationPath + CONFIGURATION_DB_FILE);
            if (!string.IsNullOrEmpty(productKey))
            {
                SetStrValue(KEY_PRODUCT_MODEL, productKey);
            }
            if (!string.IsNullOrEmpty(country))
            {
                SetStrValue(KEY_COUNTRY, country);
            }

            _productModel = ProductModelFromFile.Load(GetStrValue(KEY_PRODUCT_MODEL), Country);
            _productModel.StudentProfileType = CreateProfile<IStudent>(ProductParamKeys.PRODUCT_STUDENT_TYPE);
            _productModel.InstructorProfileType = CreateProfile<IInstructor>(ProductParamKeys.PRODUCT_INSTRUCTOR_TYPE);

            // Loaded twice: the simulation copy takes the values the consoles send, the original
            // keeps the file's.
            _simulationParametersDB = ParamDB.LoadConfigFile(configurationPath + PARAMETERS_DB_FILE);
            _originalSimParametersDB = ParamDB.LoadConfigFile(configurationPath + PARAMETERS_DB_FILE);
            _resultsParametersDB = ResultDB.LoadConfigFile(configurationPath + RESULTS_DB_FILE);

            // Cameras are optional: without the file there is none.
            if (File.Exists(configurationPath + FOSCAM_DB_FILE))
            {
                _foscamConfigurationDB = FoscamConfigDB.LoadConfigFile(configurationPath + FOSCAM_DB_FILE);
            }

            // Only the product's exercises; one missing from the template data base is left out.
            ExerciseTemplateDB templates = ExerciseTemplateDB.LoadExerciseTemplateFile(configurationPath + TEMPLATES_DB_FILE);
            _exerciseTemplatesDB = new Dictionary<string, ExerciseTemplate>();
            foreach (string exerciseId in ProductExercises)
            {
                ExerciseTemplate template = templates.GetTemplate(exerciseId);
                if (template != null)
                {
                    _exerciseTemplatesDB[exerciseId] = template;
                }
            }
        }
        #endregion

        #region IConfiguration implementation
        public void InitializeDefaultValues()
        {
            _closePopupDefaultTimeout = 5f;
        }

        public float ClosePopupDefaultTimeout
        {
            get { return _closePopupDefaultTimeout; }
        }

        public IProductModel ProductModel
        {
            get { return _productModel; }
        }

        /// <summary>
        /// No hardware configuration is read; null.
        /// </summary>
        public IHardwareConfiguration HardwareConfiguration
        {
            get { return null; }
        }

        public ParamDB SimulationParametersDB
        {
            get { return _simulationParametersDB; }
        }

        public ParamDB OriginalSimParametersDB
        {
            get { return _originalSimParametersDB; }
        }

        public FoscamConfigDB FoscamConfigurationDB
        {
            get { return _foscamConfigurationDB; }
        }

        public ConfigurationParamDB ConfigurationParametersDB
        {
            get { return _configurationParametersDB; }
        }

        public ResultDB ResultsParametersDB
        {
            get { return _resultsParametersDB; }
        }

        /// <summary>
        /// The vehicle types of the parameter data base.
        /// </summary>
        public string[] ProductVehicles
        {
            get { return ParameterValues(ExerciseParamKeys.PARAM_VEHICLE_TYPE); }
        }

        /// <summary>
        /// The scenarios of the parameter data base.
        /// </summary>
        public string[] ProductScenes
        {
            get { return ParameterValues(ExerciseParamKeys.PARAM_SCENARIO); }
        }

        /// <summary>
        /// The exercises the product file makes available.
        /// </summary>
        public string[] ProductExercises
        {
            get { return _productModel.AvailableExercises; }
        }

        public Dictionary<string, ExerciseTemplate> ExerciseTemplatesDB
        {
            get { return _exerciseTemplatesDB; }
        }

        /// <summary>
        /// Configuration_NetworkMode of the configuration data base, else of the product (the
        /// trainee hosts, the instructor station joins), else NONE.
        /// </summary>
        public NETWORK_MODE NetworkMode
        {
            get
            {
                ConfigurationParam param = _configurationParametersDB.GetParamByID(KEY_NETWORK_MODE);
                Param productParam;
                string mode = param != null ? param.value
                    : _productModel.ProductParameters.TryGetValue(KEY_NETWORK_MODE, out productParam) ? productParam.value : null;
                return mode != null ? (NETWORK_MODE)Enum.Parse(typeof(NETWORK_MODE), mode) : NETWORK_MODE.NONE;
            }
        }

        public string Language
        {
            get { return GetStrValue(KEY_LANGUAGE); }
        }

        public string Country
        {
            get { return GetStrValue(KEY_COUNTRY); }
        }

        /// <summary>
        /// The configuration data base's value, else the product's; a key in neither throws
        /// SMKException.
        /// </summary>
        public string GetStrValue(string key)
        {
            ConfigurationParam configurationParam = _configurationParametersDB.GetParamByID(key);
            if (configurationParam != null)
            {
                return configurationParam.value;
            }
            return GetProductParam(key).value;
        }

        public float GetFloatValue(string key)
        {
            return float.Parse(GetStrValue(key), CultureInfo.InvariantCulture);
        }

        public int GetIntValue(string key)
        {
            return int.Parse(GetStrValue(key), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A key not yet in the configuration data base is added to it.
        /// </summary>
        public void SetStrValue(string key, string val)
        {
            ConfigurationParam configurationParam = _configurationParametersDB.GetParamByID(key);
            if (configurationParam != null)
            {
                configurationParam.value = val;
                return;
            }
            _configurationParametersDB.AddParameter(new ConfigurationParam(key, val));
            // Assigning the list again indexes the new entry.
            _configurationParametersDB.Parameters = _configurationParametersDB.Parameters;
        }

        public void SetFloatValue(string key, float val)
        {
            SetStrValue(key, val.ToString(CultureInfo.InvariantCulture));
        }

        public void SetIntValue(string key, int val)
        {
            SetStrValue(key, val.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The values of a configuration entry, else of a product entry, in a new array each call;
        /// a key in neither throws SMKException.
        /// </summary>
        public string[] GetStrDomain(string key)
        {
            ConfigurationParam configurationParam = _configurationParametersDB.GetParamByID(key);
            if (configurationParam != null)
            {
                return configurationParam.Values.Select(v => v.Value).ToArray();
            }
            Param productParam = GetProductParam(key);
            return productParam.values != null ? (string[])productParam.values.Clone() : new string[0];
        }

        /// <summary>
        /// The product's id.
        /// </summary>
        public int GetSoftwareType()
        {
            return _productModel.ProductId;
        }

        public bool IsOtherSimulatorInstanceRunning { get; set; }

        public string[] validProcesses { get; set; }

        /// <summary>
        /// Made on first use from the product's instructor vehicle, transmission and billboard.
        /// </summary>
        public IConfigInstructor ConfigurationInstructor
        {
            get
            {
                if (_configurationInstructor == null)
                {
                    _configurationInstructor = new ConfigInstructor(_productModel.ProductInstructorVehicle,
                        _productModel.ProductInstVehicleTransmission, _productModel.ProductInstVehicleBillboard);
                }
                return _configurationInstructor;
            }
        }
        #endregion

        #region Private methods
        private Param GetProductParam(string key)
        {
            Param productParam;
            if (_productModel == null || !_productModel.ProductParameters.TryGetValue(key, out productParam))
            {
                throw new SMKException(ERROR_GROUP, ERROR_CODE, "Configuration value [" + key + "] not defined");
            }
            return productParam;
        }

        private string[] ParameterValues(string key)
        {
            ExerciseParam param = _simulationParametersDB.GetParamByID(key);
            return param != null ? param.Values.Select(v => v.Value).ToArray() : new string[0];
        }

        /// <summary>
        /// A new instance of the type the product names under the key; null when it names none.
        /// </summary>
        private T CreateProfile<T>(string key) where T : class
        {
            Param typeParam;
            if (!_productModel.ProductParameters.TryGetValue(key, out typeParam))
            {
                return null;
            }
            return (T)Activator.CreateInstance(Type.GetType(typeParam.value));
        }
        #endregion
    }
}
