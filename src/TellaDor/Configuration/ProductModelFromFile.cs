/*
 * Builds a product's settings from XML parameter files and exposes them as typed properties. Load
 * reads the product file, combines it through MergeLeft with the file of a different root product
 * when one is named, and then with a per-country file if one exists. The resulting dictionary is
 * the only state that all getters read. Required settings are looked up by indexer and parsed on
 * each access, so a missing key or malformed value throws when read, not when loaded. Optional
 * settings fall back to defaults, the three type lists are resolved once and cached, and Save
 * writes the dictionary's Param values back out as XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Xml.Serialization;
using System.Linq;
using UnityEngine;

namespace TellaDor.Configuration
{
	public class ProductModelFromFile : IProductModel
	{
		/// <summary>
		/// Root element name used both when loading product files and when Save writes one.
		/// </summary>
		private const string ROOT_XML_TAG = "product";

		/// <summary>
		/// Holds every loaded setting after merging, not only overrides; each getter reads from it.
		/// </summary>
		private Dictionary<string, Param> _overrideValuesOfKeys;
		/// <summary>
		/// Caches filled on first access by FillTypes. They stay null while the matching key is
		/// absent, so the lookup is repeated on each access.
		/// </summary>
		private List<Type>                _replaySceneInitializationOrder;
		private List<Type>                _networkSceneInitializationOrder;
		private List<Type>                _sceneInitializationOrder;


		/// <summary>
		/// Stores the caller's dictionary reference as is. ProductParameters returns that same
		/// instance, so entries changed through it are seen by every later getter.
		/// </summary>
		public ProductModelFromFile(Dictionary<string, Param> _overrideValuesOfKeys)
		{
			this._overrideValuesOfKeys = _overrideValuesOfKeys;
		}

		public Dictionary<string, Param> ProductParameters
		{
			get { return _overrideValuesOfKeys; }
		}

		public int ProductId
		{
			get
			{
				// The indexer throws KeyNotFoundException when the key is missing, and int.Parse
				// throws FormatException on text such as "abc".
				var overrideValue = _overrideValuesOfKeys[ProductParamKeys.PRODUCT_ID].value;

				return int.Parse(overrideValue);
			}
		}

		public string ProductKey
		{
			get
			{
				return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_KEY].value;
			}
		}

		public string ProductSimulatorFsmPrefabName
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_SIMULATOR_FSM_PREFAB_NAME].value; }
		}

		public string ProductLoginFsmPrefabName
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_LOGIN_FSM_PREFAB_NAME].value; }
		}

		public string ProductLogoFileName
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_LOGO_FILENAME].value; }
		}

		public string ProductSpriteFileName
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_SPRITE_FILENAME].value; }
		}

		public string ProductIconFileName
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_ICON_FILENAME].value; }
		}

		public string ProductMenuFilePath
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_MENU_FILEPATH].value; }
		}

		public string ProductInstructorVehicle
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_INSTRUCTOR_VEHICLE].value; }
		}

		public string ProductInstVehicleTransmission
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_INSTVEHICLE_TRANSMISSION].value; }
		}

		public string ProductInstVehicleBillboard
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_INSTVEHICLE_BILLBOARD].value; }
		}

		public string InfractionsFileName
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_INFRACTIONS_FILENAME].value; }
		}

		public string UpdaterPath
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_UPDATER_PATH].value; }
		}

		public string ConnectionManagerPath
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_CONNECTION_MANAGER_PATH].value; }
		}

		public string ConnectionManagerName
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_CONNECTION_MANAGER_NAME].value; }
		}

		public string LocutionPrefix
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_LOCUTION_PREFIX].value; }
		}

		public string AtlasPrefix
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_ATLAS_PREFIX].value; }
		}

		public string AtlasAulaPrefix
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_ATLAS_AULA_PREFIX].value; }
		}

		public bool TakeStudentPicture
		{
			get
			{
				// bool.Parse accepts "True", "false" or "TRUE" but throws on "1" or "yes".
				return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_TAKE_STUDENT_PICTURE].value);
			}
		}

		public bool ExitIfNoSessionScheduled
		{
			get
			{
				return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_EXIT_IF_NOSESSION_SCHEDULED].value);
			}
		}

		public bool ReturnToMainMenuWhenEnd
		{
			get
			{
				return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_RETURN_TO_MAINMENU_WHEN_END].value);
			}
		}

		public bool NotifyNoMoreDemosAllowed
		{
			get
			{
				return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_NOTIFY_NOMORE_DEMOS_ALLOWED].value);
			}
		}

		public bool ShowInfractionDescriptions
		{
			get
			{
				return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_SHOW_INFRACTION_DESCRIPTIONS].value);
			}
		}

		public bool RejectUnsubscribedStudents
		{
			get
			{
				return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_REJECT_UNSUBSCRIBED_STUDENTS].value);
			}
		}

		public bool EnableWebcam
		{
			get
			{
				return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_ENABLE_WEBCAM].value);
			}
		}

		/// <summary>
		/// These two are plain properties that are not filled from the dictionary; they hold
		/// whatever a caller last set.
		/// </summary>
		public IStudent StudentProfileType { get; set; }
		public IInstructor InstructorProfileType { get; set; }

		public bool ShowTransmissionType
		{
			get
			{
				return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_SHOW_TRANSMISSION_TYPE].value);
			}
		}

		public bool ShowLoad
		{
			get
			{
				return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_SHOW_LOAD].value);
			}
		}

		public bool ShowLoadType
		{
			get
			{
				return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_SHOW_LOAD_TYPE].value);
			}
		}

		public string[] WelcomeMessages
		{
			// Returns the Param's own array, so a caller that edits an element changes the stored
			// setting.
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_WELCOME_MESSAGES].values; }
		}

		public string[] GoodbyeMessages
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_GOODBYE_MESSAGES].values; }
		}

		public string[] ConfigurationParams
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_CONFIGURATION_PARAMS].values; }
		}

		public string[] AvailableLanguages
		{
			// The language and country keys are written inline here and are not taken from
			// ProductParamKeys.
			get { return _overrideValuesOfKeys["Configuration_AvailableLanguages"].values; }
		}

		public string[] AvailableCountries
		{
			get { return _overrideValuesOfKeys["Configuration_AvailableCountries"].values; }
		}

		public string[] AvailableExercises
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_AVAILABLE_EXERCISES].values; }
		}

		public string Audiobank
		{
			get
			{
				Param overrideParam;

				// Optional: an absent key yields null instead of throwing.
				if (_overrideValuesOfKeys.TryGetValue(ProductParamKeys.PRODUCT_AUDIOBANK, out overrideParam))
					return overrideParam.value;

				return null;
			}
		}

		public int CPFDigits
		{
			get { return int.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_CPFDIGITS].value); }
		}

		public string FreeExercisePrefabName
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_FREE_EXERCISE_PREFABNAME].value; }
		}

		public bool RunExerciseForDemo
		{
			get
			{
				return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_RUN_EXERCISE_FOR_DEMO].value);
			}
		}

		public string DemoExercisePrefabName
		{
			get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_DEMO_EXERCISE_PREFABNAME].value; }
		}

		public int DemoBlockID
		{
			get
			{
				return int.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_DEMO_BLOCK_ID].value);
			}
		}

		public int DemoExerciseID
		{
			get
			{
				return int.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_DEMO_EXERCISE_ID].value);
			}
		}

		public int CalibrationBlock
		{
			get
			{
				return int.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_CALIBRATION_BLOCK].value);
			}
		}

		public int ShortCalibrationBlock
		{
			get
			{
				return int.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_SHORT_CALIBRATION_BLOCK].value);
			}
		}

		public bool IsPI
		{
			get
			{
				// A missing id defaults to "0", which gives false. The check compares text, so
				// "03" gives false even though ProductId parses it as 3.
				string overrideValue = "0";
				Param overrideParam;
				if (_overrideValuesOfKeys.TryGetValue(ProductParamKeys.PRODUCT_ID, out overrideParam))
				{
					overrideValue = overrideParam.value;
				}
				return overrideValue.Equals("3");
			}
		}



		public static ProductModelFromFile Load(string product, string country)
		{

			// For product "A" and country "B", the paths end in product_config_A.xml and
			// byproductsByCountry/product_config_A_B.xml under Application.dataPath.
			string file = Application.dataPath + "/configuration/products/product_config_" + product + ".xml";
			string fileByCountry = Application.dataPath + "/configuration/products/byproductsByCountry/product_config_" + product + "_" + country + ".xml";

			Dictionary<string, Param> productModelMergeWithConfigurationRoot = null;
			Dictionary<string, Param> productModelMergeWithCountry = null;


			// The base product file is always loaded, whereas the country file is loaded only
			// after a File.Exists check.
			var productModel = ParamUtils.LoadParamFile(file, ROOT_XML_TAG);

			var configurationRoot = string.Empty;
			if (productModel.ContainsKey("Configuration_ProductRoot"))
			{
				configurationRoot = productModel["Configuration_ProductRoot"].value;
			}

			// A root is loaded only when it is non-empty and names a different product, so a file
			// that names itself is not read twice.
			if (!configurationRoot.Equals(String.Empty))
			{
				if (!configurationRoot.Equals(product))
				{
					var productRoot = ParamUtils.LoadParamFile(Application.dataPath + "/configuration/products/product_config_" + configurationRoot + ".xml", ROOT_XML_TAG);
					productModelMergeWithConfigurationRoot = productRoot.MergeLeft(productModel);
				}
			}

			if (File.Exists(fileByCountry))
			{
				var productModelbyCountry = ParamUtils.LoadParamFile(fileByCountry, ROOT_XML_TAG);
				// The country file is combined with the root-merged result when there is one, and
				// otherwise with the plain product file.
				var mergeWithConfigurationRoot = (productModelMergeWithConfigurationRoot ?? productModel);

				productModelMergeWithCountry = mergeWithConfigurationRoot.MergeLeft(productModelbyCountry);
			}

			// Takes the most fully merged dictionary: the country merge, then the root merge, then
			// the base file alone.
			var productModelMerge = (productModelMergeWithCountry ?? (productModelMergeWithConfigurationRoot ?? productModel));

			ProductModelFromFile newProduct = new ProductModelFromFile(productModelMerge);

			return newProduct;
		}

		public static void Save(ProductModelFromFile product, string path)
		{
			// FileMode.Create replaces any existing file at the path.
			var fileStream = new FileStream(path, FileMode.Create);
			var serializer = new XmlSerializer(typeof(Param[]), new XmlRootAttribute { ElementName = ROOT_XML_TAG });

			// Only the Param values are written, as an array under the product root element, in
			// dictionary enumeration order; Load later rebuilds the keys from these entries.
			serializer.Serialize(fileStream, product.ProductParameters.Select(obj => obj.Value).ToArray());

			fileStream.Flush();
			fileStream.Close();
		}

		#region IProductModel implementation

		/// <summary>
		/// Each of these is parsed again on every access, so a bad value throws each time it is
		/// read.
		/// </summary>
		public bool   ProductDisconnectionByTime { get { return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_DISCONNECTION_BYTIME].value); } }
		public bool   ProductDisconnectionByCancel { get { return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_DISCONNECTION_BYCANCEL].value); } }
		public bool   ProductRestartAfterSession { get { return bool.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_RESTART_AFTER_SESSION].value); } }

		/// <summary>
		/// float.Parse uses the invariant culture, so "1.5" reads the same whatever the machine's
		/// decimal separator is.
		/// </summary>
		public float  ProductTimeout { get { var overrideValue = float.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_TIMEOUT].value, CultureInfo.InvariantCulture); return overrideValue; } }
		/// <summary>
		/// A value such as "30" reads as 30f; a missing key throws KeyNotFoundException.
		/// </summary>
		public float  ProductLogoutTime { get { var overrideValue = float.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_LOGOUT_TIME].value, CultureInfo.InvariantCulture); return overrideValue; } }
		public float  ProductResultsTime { get { var overrideValue = float.Parse(_overrideValuesOfKeys[ProductParamKeys.PRODUCT_RESULTSTIME].value, CultureInfo.InvariantCulture); return overrideValue; } }

		/// <summary>
		/// Returned as stored, with no URL validation.
		/// </summary>
		public string ProductSocratesURL { get { return _overrideValuesOfKeys[ProductParamKeys.PRODUCT_SOCRATES_URL].value; } }

		public List<Type> ReplaySceneInitializationOrder
		{
			get
			{
				// If the key is absent, FillTypes returns null, so the cache stays empty and
				// callers receive null.
				if (_replaySceneInitializationOrder == null)
				{
					_replaySceneInitializationOrder = FillTypes(ProductParamKeys.PRODUCT_REPLAY_INITIALIZATION_LIST);
				}

				return _replaySceneInitializationOrder;
			}
		}

		public List<Type> NetworkSceneInitializationOrder
		{
			get
			{
				if (_networkSceneInitializationOrder == null)
				{
					_networkSceneInitializationOrder = FillTypes(ProductParamKeys.PRODUCT_NETWORK_INITIALIZATION_LIST);
				}

				return _networkSceneInitializationOrder;
			}
		}

		public List<Type> SceneInitializationOrder
		{
			get
			{
				if (_sceneInitializationOrder == null)
				{
					_sceneInitializationOrder = FillTypes(ProductParamKeys.PRODUCT_SCENE_INITIALIZATION_LIST);
				}

				return _sceneInitializationOrder;
			}
		}

		public Type BabelController
		{
			get
			{
				Param overrideParam;

				// Type.GetType returns null for a name it cannot resolve, so a misspelled entry
				// yields null rather than the default type.
				if (_overrideValuesOfKeys.TryGetValue(ProductParamKeys.PRODUCT_BABEL_CONTROLLER, out overrideParam))
					return Type.GetType(overrideParam.value);

				return typeof(ObrirexTruckBabelControllerForRewired);
			}
		}

		public string InputPlayerName
		{
			get
			{
				Param overrideParam;

				if (_overrideValuesOfKeys.TryGetValue(ProductParamKeys.PRODUCT_INPUT_PLAYER_NAME, out overrideParam))
					return overrideParam.value;

				// When no player name entry is present, "Default" is returned.
				return "Default";
			}
		}

		public Type PlatformController
		{
			get
			{
				Param overrideParam;

				if (_overrideValuesOfKeys.TryGetValue(ProductParamKeys.PRODUCT_PLATFORM_CONTROLLER, out overrideParam))
					return Type.GetType(overrideParam.value);

				return typeof(PlatformService);
			}
		}

		public bool HasDeformableSurface
		{
			get
			{
				Param overrideParam;

				// Only this optional flag is parsed when present; an absent key means false
				// instead of an exception.
				if (_overrideValuesOfKeys.TryGetValue(ProductParamKeys.PRODUCT_HAS_DEFORMABLE_SURFACE, out overrideParam))
					return Boolean.Parse(overrideParam.value);

				return false;
			}
		}


		public string ProductStatisticsFilter
		{
			get
			{
				Param overrideParam;

				if (_overrideValuesOfKeys.TryGetValue(ProductParamKeys.PRODUCT_STATISTICS_FILTER, out overrideParam))
					return overrideParam.value;

				return string.Empty;
			}
		}

		public string ScreenConfigurations
		{
			get
			{
				Param overrideParam;

				if (_overrideValuesOfKeys.TryGetValue(ProductParamKeys.PRODUCT_SCREENS_CONFIGURATION, out overrideParam))
					return overrideParam.value;

				// With no screens key and product id "3", this returns "PIScreenConfiguration";
				// with id "5" it returns "Default".
				return IsPI ? "PIScreenConfiguration" : "Default";
			}
		}

		public string ScreenConfigurationsVR
		{
			get
			{
				Param overrideParam;

				if (_overrideValuesOfKeys.TryGetValue(ProductParamKeys.PRODUCT_SCREENS_CONFIGURATION_VR, out overrideParam))
					return overrideParam.value;

				// The VR value falls back to ScreenConfigurations, which may in turn fall back to
				// the IsPI default.
				return ScreenConfigurations;
			}
		}

		public string HudPositionConfiguration
		{
			get
			{
				Param overrideParam;

                if (_overrideValuesOfKeys.TryGetValue(ProductParamKeys.PRODUCT_HUD_POSITIONS_CONFIGURATION, out overrideParam))
					return overrideParam.value;

				// Same IsPI choice as for screens: id "3" picks the PI HUD layout, and any other
				// or missing id picks the simulator layout.
				return IsPI ? "FourScreenHudPIConfiguration" : "FourScreenHudSimulatorConfiguration";
			}
		}

		public string HudPositionConfigurationVR
		{
			get
			{
				Param overrideParam;

                if (_overrideValuesOfKeys.TryGetValue(ProductParamKeys.PRODUCT_HUD_POSITIONS_CONFIGURATION_VR, out overrideParam))
					return overrideParam.value;

				// The VR HUD value falls back to the non-VR HUD value and its defaults.
				return HudPositionConfiguration;
			}
		}

		/// <summary>
		/// Returns null when the key is absent. Otherwise the list has exactly one entry per stored
		/// name, in file order, and a name Type.GetType cannot resolve becomes a null entry rather
		/// than being dropped.
		/// </summary>
		private List<Type> FillTypes(string key)
		{
			Param overrideParam;

			if (!_overrideValuesOfKeys.TryGetValue(key, out overrideParam))
				return null;

			var result = new List<Type>(overrideParam.values.Length);

			for (int i = 0; i < overrideParam.values.Length; i++)
			{
				result.Add(Type.GetType(overrideParam.values[i]));
			}

			return result;
		}

		#endregion
	}
}
