/*
 * Holds the numeric error identifiers the program reports, grouped by subsystem, and does nothing
 * at run time. A GROUP_ constant picks the subsystem and a CODE_ constant picks the failure within
 * it, so the same code value recurs across groups. SMKException takes one of each and joins them
 * as group, underscore, code. For example, GROUP_BUNDLES (21) with CODE_BUNDLES_BUNDLE_NOT_FOUND
 * (2) gives "21_2".
 */
using System;

/// <summary>
/// Every member is const, so C# copies each value into the code that uses it at compile time; a
/// changed number reaches another assembly only once that assembly is rebuilt.
/// </summary>
public sealed class ErrorCodes
{
    /// <summary>
    /// Group 0 with code 0 formats as "0_0", the no-error pair.
    /// </summary>
    public const int GROUP_NO_ERROR = 0;
    public const int CODE_NO_ERROR = 0;

    /// <summary>
    /// GROUP_PRODUCT_PROSIMULADOR and GROUP_SOCRATES have no CODE_ constants in this class, so
    /// their codes must come from wherever the exception is built.
    /// </summary>
    public const int GROUP_PRODUCT_PROSIMULADOR = 3;

    public const int GROUP_SOCRATES = 2;

    #region Services
    public const int GROUP_SERVICES = 19;

    /// <summary>
    /// The Services codes are 1 and 3, formatting as "19_1" and "19_3".
    /// </summary>
    public const int CODE_SERVICES_INSTANCED_TWICE = 1;
    public const int CODE_SERVICES_START_IN_SCENE_DEPENDENCY = 3;
    #endregion

    #region Input
    public const int GROUP_INPUT = 20;

    public const int CODE_INPUT_ACTION_NOT_FOUND = 1;
    public const int CODE_INPUT_BABEL_INIT_ERROR = 2;
    #endregion

    #region Bundles
    public const int GROUP_BUNDLES = 21;

    /// <summary>
    /// Bundle codes run from 1 to 11 with no gaps, so a failure loading a manifest formats as
    /// "21_6".
    /// </summary>
    public const int CODE_BUNDLES_MANIFEST_NOT_FOUND = 1;
    public const int CODE_BUNDLES_BUNDLE_NOT_FOUND = 2;
    public const int CODE_BUNDLES_ASSET_NOT_IN_BUNDLE = 3;
    public const int CODE_BUNDLES_ASSET_NOT_IN_ANY_BUNDLE = 4;
    public const int CODE_BUNDLES_SCENE_NOT_FOUND = 5;
    public const int CODE_BUNDLES_ERROR_LOADING_MANIFEST = 6;
    public const int CODE_BUNDLES_ERROR_LOADING_BUNDLE = 7;
    public const int CODE_BUNDLES_ERROR_UNLOADING_BUNDLE = 8;
    public const int CODE_BUNDLES_ERROR_ALL_ASSETS = 9;
    public const int CODE_BUNDLES_ERROR_BUNDLE_REPEATED = 10;
    public const int CODE_BUNDLES_ERROR_NOT_ENOUGH_SPACE = 11;
    #endregion

    #region LegacyFSM
    public const int GROUP_LEGACYFSM = 22;

    /// <summary>
    /// The CODE_FSM_ names pair with GROUP_LEGACYFSM, so a missing first state formats as "22_2".
    /// </summary>
    public const int CODE_FSM_KEY_REPEATED = 1;
    public const int CODE_FSM_FIRST_STATE_NOT_FOUND = 2;
    public const int CODE_FSM_LAST_STATE_NOT_FOUND = 3;
    #endregion

    #region Spawn
    public const int GROUP_SPAWN = 23;

    public const int CODE_SPAWN_GAMEOBJECT_NOT_FOUND = 1;
    public const int CODE_SPAWN_GAMEOBJECT_NOT_AVAILABLE = 2;
    public const int CODE_SPAWN_INVALID_PREFAB_NAME = 3;
    public const int CODE_SPAWN_POINT_NOT_FOUND = 4;
    #endregion

    #region Entities
    public const int GROUP_ENTITIES_FACTORY = 24;

    public const int CODE_ENTITYFACTORY_PREFAB_NOT_FOUND = 1;
    #endregion

    #region GUI
    public const int GROUP_GUI = 25;

    /// <summary>
    /// CODE_TYPE_PREFAB_NOT_DEFINED has no GUI prefix but sits in the GUI group, giving "25_1".
    /// </summary>
    public const int CODE_TYPE_PREFAB_NOT_DEFINED = 1;
    public const int CODE_GUI_ERR_CACHE_TYPE_HUDELEMENTS = 2;
    #endregion

    #region Environment

    public const int GROUP_ENVIRONMENT = 26;

    /// <summary>
    /// Environment codes run from 1 to 11, and CODE_GROUNDMANAGER_NOT_FOUND is numbered 6 among
    /// them despite its different prefix, giving "26_6".
    /// </summary>
    public const int CODE_ENVIRONMENT_SUBSCRIPTION_INPUTSERVICE_FAILED = 1;
    public const int CODE_ENVIRONMENT_EXERCISECONFIG_NULL = 2;
    public const int CODE_ENVIRONMENT_SET = 3;
    public const int CODE_ENVIRONMENT_LOADPRESETS = 4;
    public const int CODE_ENVIRONMENT_INITIALIZE = 5;
    public const int CODE_GROUNDMANAGER_NOT_FOUND = 6;
    public const int CODE_ENVIRONMENT_PRESET_NOT_FOUND = 7;
    public const int CODE_ENVIRONMENT_PREFAB_NULL = 8;
    public const int CODE_ENVIRONMENT_COMPONENTS = 9;
    public const int CODE_ENVIRONMENT_INITIALIZE_DB = 10;
    public const int CODE_ENVIRONMENT_GLASS_NOT_FOUND = 11;

    #endregion

    #region Camera

    public const int GROUP_CAMERA = 27;

    /// <summary>
    /// Camera codes 1 to 6 pair with group 27, e.g. "27_4" for the layer configuration mismatch.
    /// </summary>
    public const int CODE_CAMERA_SUBSCRIPTION_INPUTSERVICE_FAILED = 1;
    public const int CODE_CAMERA_EXTERNAL = 2;
    public const int CODE_CAMERA_NOTIFY = 3;
    public const int CODE_CAMERA_LAYER_CONFIG_NOT_EQUAL = 4;
    public const int CODE_CAMERA_LC_NOT_FOUND = 5;
    public const int CODE_CAMERA_BEHAVIOUR_NOT_FOUND = 6;

    #endregion

    #region DataBus

    public const int GROUP_DATABUS = 28;
    /// <summary>
    /// ID_NOT_FOUND_IN_BUS has no CODE_ prefix but is the DataBus code, formatting as "28_1".
    /// </summary>
    public const int ID_NOT_FOUND_IN_BUS = 1;

    #endregion

    #region RearView

    public const int GROUP_REARVIEW = 29;

    public const int CODE_REARVIEW_CONF = 1;
    public const int CODE_REARVIEW_LIST = 2;

    #endregion

    #region Orchestrator
    public const int GROUP_ORCHESTRATOR = 30;

    /// <summary>
    /// A missing scenery name formats as "30_1" and a failed service as "30_7".
    /// </summary>
    public const int CODE_ORCHESTRATOR_SCENARY_NAME_NOT_FOUND = 1;
    public const int CODE_ORCHESTRATOR_EXERCISE_TEMPLATE_ISNULL = 3;
    public const int CODE_ORCHESTRATOR_EXERCISE_FSM_NAME_ISNULL = 4;
    public const int CODE_ORCHESTRATOR_SERVICE_MAP_NOTFOUND = 5;
    public const int CODE_ORCHESTRATOR_SERVICE_NOTFOUND = 6;
    public const int CODE_ORCHESTRATOR_SERVICE_FAILED = 7;
    #endregion

    #region Interop
    public const int GROUP_INTEROP = 31;

    /// <summary>
    /// Apart from the no-error pair, Interop is the only group here with a code 0, so an unknown
    /// interop failure formats as "31_0" rather than "0_0".
    /// </summary>
    public const int CODE_INTEROP_UNKNOWN_ERROR = 0;
    public const int CODE_INTEROP_NOT_FOUND_CONNECTION_MANAGER = 1;
    public const int CODE_INTEROP_CANNOT_INSTANTIATE_CONNECTION_MANAGER = 2;
    public const int CODE_INTEROP_CANNOT_PARSE_XML = 3;
    public const int CODE_INTEROP_SIM_NOT_REGISTERED = 6;

    /// <summary>
    /// The login and session codes share the interop group but use four-digit values, e.g.
    /// "31_5115" for a login timeout.
    /// </summary>
    public const int CODE_LOGIN_TIMEOUT = 5115;

    public const int CODE_SESSION_BEGIN_TIMEOUT = 5215;

    public const int CODE_SESSION_END_TIMEOUT = 5315;

    public const int CODE_ANONIMOUS_SESSION_NOT_ALLOWED = 5522;
    #endregion

    #region Cerberus
    public const int GROUP_CERBERUS = 32;

    public const int CODE_XML_READ_NO_MATCHING_NODE_PARENT = 1;
    public const int CODE_XML_READ_TRYING_TO_REPLACE_EXISTING_PARAMETER = 2;
    public const int CODE_RETURN_CODE_NOT_FOUND = 3;
    public const int CODE_RETURN_PARAMETER_NOT_FOUND = 4;
    public const int CODE_CEBERUS_CREATION_ERROR = 5;
    #endregion

    #region SimFleet
    public const int GROUP_SIMFLEET = 33;
    public const int CODE_GET_AUTHENTICATION_TYPE = 1;
    #endregion

    # region VehicleFactory
    public const int GROUP_VEHICLE_FACTORY = 34;

    public const int CODE_COMPONENT_NOT_FOUND_IN_VEHICLE_PIECE = 1;
    public const int CODE_VEHICLEFACTORY_DATABASE_NOT_FOUND = 2;
    public const int CODE_VEHICLEFACTORY_PREFAB_NOT_FOUND = 3;
    # endregion

    #region Sound
    public const int GROUP_SOUND = 35;
    public const int CODE_VEHICLE_SOUND_SUBSCRIPTION_INPUTSERVICE_FAILED = 1;
    public const int CODE_VEHICLE_SOUND_SUBSCRIPTION_BUS_FAILED = 2;
    public const int CODE_VEHICLE_SOUND_SUBSCRIPTION_DESCRIPTOR_FAILED = 3;
    public const int CODE_VEHICLE_SOUND_CREATION_MANAGER = 4;
    public const int CODE_VEHICLE_SOUND_IQUERY_NOT_READY = 5;
    #endregion

    #region Replay
    public const int GROUP_REPLAY = 36;

    /// <summary>
    /// Replay codes 1 to 6 pair with group 36, e.g. "36_3" when the file is missing.
    /// </summary>
    public const int CODE_REPLAY_NO_REPLAYIDENTITY = 1;
    public const int CODE_REPLAY_NOT_IN_REPLAY_LIST = 2;
    public const int CODE_REPLAY_FILE_NOT_FOUND = 3;
    public const int CODE_REPLAY_FILE_NOT_FOUND_AFTER_DECOMPRESS = 4;
    public const int CODE_REPLAY_ERR_GETTING_REGPREFAB = 5;
    public const int CODE_REPLAY_READER_NULL = 6;
    #endregion 

    #region Zip
    /// <summary>
    /// No group constant is declared in the Zip region; these codes count down from 899 and from
    /// 999, and a group is given separately when an SMKException is built.
    /// </summary>
    public const int CODE_REPLAY_COULD_NOT_INIT_ZIP_FILE = 899;
    public const int CODE_REPLAY_FAILED_READING_CONTENT = 898;
    public const int CODE_REPLAY_FAILED_EXTRACT = 897;
    public const int CODE_REPLAY_ZIP_NOT_FILE = 999;
    public const int CODE_REPLAY_ZIP_NOT_ALLOC_MEMORY = 998;
    public const int CODE_REPLAY_ZIP_NOT_READ_INPUT_FILE = 997;
    public const int CODE_REPLAY_ZIP_ERR_CREATING_ZIP = 996;
    #endregion

    #region Telemetry
    public const int GROUP_TELEMETRY = 37;
    public const int CODE_TELEMETRY_FILE_NOT_FOUND = 3;
    public const int CODE_TELEMETRY_FAILED_READING_CONTENT = 4;
    #endregion

    #region OrchestratorPlugins
    public const int GROUP_ORCHESTRATOR_PLUGINS = 43;
    /// <summary>
    /// Plugin codes pair with group 43, e.g. a missing replay file formats as "43_5".
    /// </summary>
    public const int CODE_ORCHESTRATOR_PLUGINS_ERROR = 1;
    public const int CODE_ORCHESTRATOR_PLUGINS_CONFIGURATION_ERROR = 2;
    public const int CODE_ORCHESTRATOR_PLUGINS_SCENES_ERROR = 3;
    public const int CODE_ORCHESTRATOR_PLUGINS_SERVICES_ERROR = 4;
    public const int CODE_ORCHESTRATOR_PLUGINS_NETBEHAVIOUR_ERROR = 4;
    public const int CODE_ORCHESTRATOR_PLUGINS_REPLAY_FILENOTFOUND = 5;
    public const int CODE_ORCHESTRATOR_PLUGINS_REPLAY_CANTOPENFILE = 6;
    #endregion

    #region SystemCheck
    /// <summary>
    /// The matching codes are declared near the end under SystemCheckCodes, e.g. "7_2" with
    /// CODE_CHECK_SIMULATOR_INSTALLATION_ERROR.
    /// </summary>
    public const int GROUP_SYSTEMCHECK = 7;
    #endregion

    #region Network
    public const int GROUP_NETWORK = 37;
    public const int CODE_NETWORK_INTERNAL_ERROR = 999;
    #endregion

    #region VehicleService
    public const int GROUP_VEHICLE_SERVICE = 38;
    public const int CODE_VEHICLE_SERVICE_UNEXPECTED_ERROR = 1;
    #endregion

    #region Localization
    public const int GROUP_LOCALIZATION = 39;
    public const int CODE_LOCALIZATION_FILE_NOT_FOUND = 1;
    #endregion

    #region Stats
    public const int GROUP_STATS = 40;
    public const int CODE_STATS_CANNOT_SUBSCRIBE_BUS = 1;
    #endregion

    #region OutputService
    public const int GROUP_OUTPUT_SERVICE = 41;
    /// <summary>
    /// Output codes pair with group 41: a Babel initialisation failure here formats as "41_3",
    /// while the input one is "20_2".
    /// </summary>
    public const int CODE_OUTPUT_PLATFORM_ERROR = 1;
    public const int CODE_FORCE_FEEDBACK_PLATFORM_ERROR = 2;
    public const int CODE_OUTPUT_BABEL_INIT_ERROR = 3;
    #endregion

    #region TrafficDirector
    public const int GROUP_TRAFFIC = 42;
    public const int CODE_TRAFFIC_DB_NOT_FOUND = 1;
    #endregion

    #region SystemCheckCodes
    public const int CODE_SYSTEMCHECK_CREATION_ERROR = 1;
    public const int CODE_CHECK_SIMULATOR_INSTALLATION_ERROR = 2;
    #endregion

    #region SMKError
    /// <summary>
    /// The test pair formats as "999999_1".
    /// </summary>
    public const int GROUP_TEST = 999999;
    public const int CODE_TEST_FAILED = 1;
    #endregion
}
