/*
 * String and float constants shared by exercise setup: upper-case parameter keys, parallel
 * camel-case keys, and the allowed string values for several of them, such as charge types,
 * scenes, transmissions, positions, traffic levels, viscosities, spawn points and snow thickness.
 * The class holds only compile-time constants, so callers embed the literal values, and a change
 * here takes effect only after dependent code is recompiled. Numeric settings such as traffic
 * level and snow thickness are still stored as strings.
 */
using Zenject;


public sealed class ExerciseParamKeys
{
    /// <summary>
    /// Upper-case parameter keys. Several, such as SCENARIO, DAYTIME and WEATHER_TYPE, have a
    /// camel-case counterpart further down, while others such as FUEL or PEDESTRIAN_TYPE have none.
    /// </summary>
    public const string PARAM_SCENARIO = "SCENARIO";
    public const string PARAM_SPAWN_POINT = "SPAWN_POINT";
    public const string PARAM_SESSION_TIME = "SESSION_TIME";
    public const string PARAM_EXERCISE_ENV_PRESETS = "EXERCISE_ENV_PRESETS";
    public const string PARAM_DAYTIME = "DAYTIME";
    public const string PARAM_WEATHER_TYPE = "WEATHER_TYPE";
    public const string PARAM_WEATHER_INTENSITY = "WEATHER_INTENSITY";
    public const string PARAM_WIND_INTENSITY = "WIND_INTENSITY";
    public const string PARAM_WIND_DIRECTION = "WIND_DIRECTION";
    public const string PARAM_VEHICLE_TYPE = "VEHICLE_TYPE";
    public const string PARAM_TRANSMISSION_TYPE = "TRANSMISSION_TYPE";
    public const string PARAM_CHARGE_TYPE = "CHARGE_TYPE";
    public const string PARAM_WEIGHT_CHARGE = "WEIGHT_CHARGE";
    public const string PARAM_CHARGE_VISCOSITY = "CHARGE_VISCOSITY";
    public const string PARAM_POSITION_CHARGE = "POSITION_CHARGE";
    public const string PARAM_LAT_POSITION_CHARGE = "LAT_POSITION_CHARGE";
    public const string PARAM_VERT_POSITION_CHARGE = "VERT_POSITION_CHARGE";
    public const string PARAM_ESP = "ESP";
    public const string PARAM_ASR = "ASR";
    public const string PARAM_ABS = "ABS";
    public const string PARAM_SPEED_LIMITER = "SPEED_LIMITER";
    public const string PARAM_CRUISE_SPEED = "CRUISE_SPEED";
    public const string PARAM_BLIND_SPOT_SENSOR = "BLIND_SPOT_SENSOR";
    public const string PARAM_PARKING_SENSOR = "PARKING_SENSOR";
    /// <summary>
    /// WEIGHT_CHARGE_2 and POSITION_CHARGE_2 are separate keys from WEIGHT_CHARGE and
    /// POSITION_CHARGE, each with its own distinct string.
    /// </summary>
    public const string PARAM_WEIGHT_CHARGE_2 = "WEIGHT_CHARGE_2";
    public const string PARAM_POSITION_CHARGE_2 = "POSITION_CHARGE_2";
    public const string PARAM_F_TIRES_PRESSURE = "F_TIRES_PRESSURE";
    public const string PARAM_R_TIRES_PRESSURE = "R_TIRES_PRESSURE";
    public const string PARAM_FUEL = "FUEL";
    public const string PARAM_PEDESTRIAN_INTENSITY = "PEDESTRIAN_INTENSITY";
    public const string PARAM_PEDESTRIAN_TYPE = "PEDESTRIAN_TYPE";
    public const string PARAM_TRAFFIC_INTENSITY = "TRAFFIC_INTENSITY";
    public const string PARAM_TRAFFIC_STRESS = "TRAFFIC_STRESS";
    public const string PARAM_SNOW_THICKNESS = "SNOW_THICKNESS";


    // Param Values - Charge Types
    public const string CHARGETYPE_DIVISIBLE_SOLID_PARAMVALUE = "DIVISIBLE_SOLID";
    /// <summary>
    /// Charge type values are in upper snake case, unlike the scene values below, which use
    /// mixed-case names such as Cityland.
    /// </summary>
    public const string CHARGETYPE_INDIVISIBLE_SOLID_PARAMVALUE = "INDIVISIBLE_SOLID";
    public const string CHARGETYPE_DANGEROUS_LIQUID_PARAMVALUE = "DANGEROUS_LIQUID";
    public const string CHARGETYPE_LIQUID_PARAMVALUE = "LIQUID";
    public const string CHARGETYPE_LIVING_SOLID_PARAMVALUE = "LIVING_SOLID";
    public const string CHARGETYPE_PASSENGERS_PARAMVALUE = "PASSENGERS";

    // Param Values - Scene
    public const string SCENE_MOUNTAINPASS_PARAMVALUE = "MountainPass";
    /// <summary>
    /// The city constant's name says CITY, while its value is Cityland.
    /// </summary>
    public const string SCENE_HIGHWAYLAND_PARAMVALUE = "Highwayland";
    public const string SCENE_CITY_PARAMVALUE = "Cityland";
    public const string SCENE_DIRTTRACK_PARAMVALUE = "DirtTrack";
    public const string SCENE_TESTLAND_PARAMVALUE = "Testland";

    // Param Values - Transmission Type
    public const string TRANSMISSION_MANUAL_PARAMVALUE = "MANUAL";
    public const string TRANSMISSION_AUTOMATIC_PARAMVALUE = "AUTOMATIC";

    // Param Keys
    public const string SCENARIO_PARAM_VALUE = "scenario";
    /// <summary>
    /// Despite the PARAM_VALUE suffix, these camel-case strings are the keys themselves; for
    /// example, VEHICLETYPE_PARAM_VALUE is the key vehicleType.
    /// </summary>
    public const string VEHICLETYPE_PARAM_VALUE = "vehicleType";
    public const string SPAWNPOINT_PARAM_VALUE = "spawnPoint";
    public const string TIME_PARAM_VALUE = "sessionTime";
    public const string DAYTIME_PARAM_VALUE = "dayTime";
    public const string TRANSMISSION_TYPE_PARAMVALUE = "transmissionType";
    public const string WEATHER_TYPE_PARAMVALUE = "weatherType";
    public const string WEATHER_INTENSITY_PARAMVALUE = "weatherIntensity";
    public const string WEIGHT_CHARGE_PARAMVALUE = "weightCharge";
    public const string CHARGE_VISCOSITY_PARAMVALUE = "chargeViscosity";
    public const string POSITION_CHARGE_PARAMVALUE = "positionCharge";
    public const string LAT_POSITION_CHARGE_PARAMVALUE = "latPositionCharge";
    public const string VER_POSITION_CHARGE_PARAMVALUE = "verPositionCharge";
    public const string WIND_INTENSITY_PARAMVALUE = "windIntensity";
    public const string WIND_DIRECTION_PARAMVALUE = "windDirection";
    public const string TRAFFIC_INTENSITY_PARAMVALUE = "trafficIntensity";
    public const string PARKING_SENSOR_PARAMVALUE = "parkingSensor";
    public const string SPEED_LIMITER_PARAMVALUE = "speedLimiter";
    public const string CRUISE_SPEED_PARAMVALUE = "cruiseSpeed";
    /// <summary>
    /// The constant name spells SENSORY, while its value is blindSpotSensor.
    /// </summary>
    public const string BLIND_SPOT_SENSORY_PARAMVALUE = "blindSpotSensor";
    public const string CHARGE_TYPE_PARAMVALUE = "chargeType";
    public const string ABS_PARAMVALUE = "abs";
    public const string ASR_PARAMVALUE = "asr";
    public const string ESP_PARAMVALUE = "esp";
    public const string SNOW_THICKNESS_PARAMVALUE = "snowThickness";

    // Param Values - Position
    public const string FRONT_POSITION_PARAMVALUE = "FRONT";
    /// <summary>
    /// Position values cover front, middle and back as well as left, right, top, bottom and
    /// uniform; nothing here restricts which of them a given position key accepts.
    /// </summary>
    public const string MIDDLE_POSITION_PARAMVALUE = "MIDDLE";
    public const string BACK_POSITION_PARAMVALUE = "BACK";
    public const string RIGHT_POSITION_PARAMVALUE = "RIGHT";
    public const string LEFT_POSITION_PARAMVALUE = "LEFT";
    public const string TOP_POSITION_PARAMVALUE = "TOP";
    public const string UNIFORM_POSITION_PARAMVALUE = "UNIFORM";
    public const string BOTTOM_POSITION_PARAMVALUE = "BOTTOM";


    // Param Values - Traffic
    public const string NONE_TRAFFIC_PARAMVALUE = "0.00";
    /// <summary>
    /// Traffic levels are decimal strings in thirds from 0.00 to 1.00, so a consumer must parse
    /// them to compare them numerically; MEDIUM is 0.66, not 0.67.
    /// </summary>
    public const string FEW_TRAFFIC_PARAMVALUE = "0.33";
    public const string MEDIUM_TRAFFIC_PARAMVALUE = "0.66";
    public const string MANY_TRAFFIC_PARAMVALUE = "1.00";

    // Param Values - ChargeViscosity
    public const string VISCOSITY_LOW_PARAMVALUE = "LOW";
    /// <summary>
    /// The middle level's constant is named MID, but its value is MEDIUM.
    /// </summary>
    public const string VISCOSITY_MID_PARAMVALUE = "MEDIUM";
    public const string VISCOSITY_HIGH_PARAMVALUE = "HIGH";

    // Param Values - SpawnPoint
    public const string SPAWNPOINT_1_PARAMVALUE = "1";
    /// <summary>
    /// Spawn points are the digit strings 1 to 8, not integers.
    /// </summary>
    public const string SPAWNPOINT_2_PARAMVALUE = "2";
    public const string SPAWNPOINT_3_PARAMVALUE = "3";
    public const string SPAWNPOINT_4_PARAMVALUE = "4";
    public const string SPAWNPOINT_5_PARAMVALUE = "5";
    public const string SPAWNPOINT_6_PARAMVALUE = "6";
    public const string SPAWNPOINT_7_PARAMVALUE = "7";
    public const string SPAWNPOINT_8_PARAMVALUE = "8";

    // Param Values - Additional Info
    public const string HAS_TRAFFIC_ADDITIONALINFO = "has_traffic";

    // Distances Immediate, Difficult or Easy
    public const float IMMEDIATE_DISTANCE_TRAFFIC_OBSTACLE = 30.00f;
    /// <summary>
    /// Float thresholds that increase from IMMEDIATE at 30 through DIFFICULT at 50 to EASY at 100.
    /// </summary>
    public const float DIFFICULT_DISTANCE_TRAFFIC_OBSTACLE = 50.00f;
    public const float EASY_DISTANCE_TRAFFIC_OBSTACLE = 100.00f;

    // Screen Exercises Background parameters
    public const string FOOTBACKGROUND_SCENE_PARAMS = "GP_Divfooter1";
    /// <summary>
    /// Footer background identifiers numbered 1 to 4, in the order scene, vehicle, advanced vehicle
    /// and liquid vehicle.
    /// </summary>
    public const string FOOTBACKGROUND_VEHICLE_PARAMS = "GP_Divfooter2";
    public const string FOOTBACKGROUND_ADVANCED_VEHICLE_PARAMS = "GP_Divfooter3";
    public const string FOOTBACKGROUND_LIQUID_VEHICLE_PARAMS = "GP_Divfooter4";

    public const string PROGRAMMED_EXERCISE = "ProgrammedExercise";

    public const string NONE_PARAMVALUE = "NONE";
    /// <summary>
    /// Generic on/off values; NONE is a separate third option, not an alias of DEACTIVATE.
    /// </summary>
    public const string ACTIVATE_PARAMVALUE = "ACTIVATE";
    public const string DEACTIVATE_PARAMVALUE = "DEACTIVATE";

    // Param values - Snow
    public const string THICKNESS_SNOW_0_PARAMVALUE = "0.0";
    /// <summary>
    /// Snow thickness values are decimal strings whose constant names carry hundredths:
    /// THICKNESS_SNOW_15 is 0.15, while THICKNESS_SNOW_0 is 0.0 with a single decimal, unlike the
    /// two-decimal traffic strings.
    /// </summary>
    public const string THICKNESS_SNOW_15_PARAMVALUE = "0.15";
    public const string THICKNESS_SNOW_30_PARAMVALUE = "0.30";
    public const string THICKNESS_SNOW_40_PARAMVALUE = "0.40";
}
