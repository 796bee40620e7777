/// <summary>
/// Assigns explicit numeric tags to subsystem groups, and the values are not contiguous: NO_ERROR
/// is 0, SOCRATES 2, PRODUCT_PROSIMULADOR 3, then 19 through 43 in order, and TEST is 999999.
/// </summary>
public enum GROUP_TAGS
{
    NO_ERROR = 0,
    PRODUCT_PROSIMULADOR = 3,
    SOCRATES = 2,
    SERVICES = 19,
    INPUT = 20,
    BUNDLES = 21,
    LEGACYFSM = 22,
    SPAWN = 23,
    ENTITIES_FACTORY = 24,
    GUI = 25,
    ENVIRONMENT = 26,
    CAMERA = 27,
    DATABUS = 28,
    REARVIEW = 29,
    ORCHESTRATOR = 30,
    INTEROP = 31,
    CERBERUS = 32,
    SIMFLEET = 33,
    VEHICLE_FACTORY = 34,
    SOUND = 35,
    REPLAY = 36,
    NETWORK = 37,
    VEHICLE_SERVICE = 38,
    LOCALIZATION = 39,
    STATS = 40,
    OUTPUT_SERVICE = 41,
    TRAFFIC = 42,
    ORCHESTRATOR_PLUGINS = 43,
    TEST = 999999
}
