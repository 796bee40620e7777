using UnityEngine.Networking;

/// <summary>
/// The new() constraint matches UNET's generic message reading, which needs a parameterless
/// constructor.
/// </summary>
public delegate void NetMessageDelegate<T>(T message) where T : MessageBase, new();

/// <summary>
/// UNET reserves ids up to MsgType.Highest (47), so every value here must stay above it. Ids must
/// also stay unique: a second name for the same message takes that message's value.
/// </summary>
public enum NetMessageType : short
{
    /// <summary>
    /// Exercise messages use the 1000 range. Other groups use one hundred-block each.
    /// </summary>
    EXERCISE_PARAMETERS = 1000,
    EXERCISE_PARAMETERS_REQUEST = 1001,
    CLIENT_NOT_READY = 1002,

    PI_LEAVING_SESSION = 101,
    PI_CLOSED = 102,
    SIM_CLOSE_SESSION = 103,
    SPAWN_REQUEST = 200,
    SPAWN_RESPONSE = 201,
    DESTROY_REQUEST = 202,

    ENVIRONMENT_INITIALPRESET = 301,
    ENVIRONMENT_CHANGEPRESET = 302,
    ENVIRONMENT_CHANGEMODIFIER = 303,
    ENVIRONMENT_DAYTIME_WEATHER = 304,
    ENVIRONMENT_EVENT = 305,

    ENVIRONMENT_DEFORMABLE_SURFACE = 306,

    PI_EVENT = 401,
    /// <summary>
    /// The instructor buttons' name for PI_EVENT.
    /// </summary>
    MSG_INSTRUCTOR_NETMESSAGE = PI_EVENT,
    PI_ERROR = 402,
    PI_SPAWNDISTANCE = 403,
    PI_SPAWNRESPONSE = 404,
    PI_PHYSICS_CHANGE = 405,
    PI_PHYSICS = 406,

    BUSSTOP_FILL = 501,
    BUSSTOP_RELEASE = 502,
    BUSSTOP_DONE = 503,

    TRAFFICLIGHT_INFO = 504,
    TRAFFICLIGHT_REQUEST = 505,
    /// <summary>
    /// The name a station without traffic uses for TRAFFICLIGHT_REQUEST when it asks for the lights.
    /// </summary>
    TRAFFICLIGHT_INIT_CLIENTSIDE = TRAFFICLIGHT_REQUEST,

    VEHICLE_INFO = 601,
    VEHICLE_CAMERA_PIVOTS = 602,

    VEHICLE_TRANSFORM_SYNCS = 603,

    SESSIONTIME_REQUEST = 701,
    SESSIONTIME_RESPONSE = 702,

    TELEMETRY_REQUEST = 801,
    TELEMETRY = 802,

    DEFORMABLEMESH_INITIALSTATUS = 901,
    DEFORMABLEMESH_TILEMODIFIED = 902,
    DEFORMABLEMESH_INITIALSTATUS_REQUEST = 903
}
