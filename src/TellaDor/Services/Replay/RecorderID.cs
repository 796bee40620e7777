/*
 * Recorder kinds in replay data, stored as a short so each id takes two bytes.
 */
namespace TellaDor.Services.Replay {
public enum RecorderID : short {
	/// <summary>
	/// Negative members are markers for the header and for the ends of a game object's and a
	/// recorder's data, not recorder kinds.
	/// </summary>
	HEADER = -3,
	END_GAMEOBJECT = -2,
	END_RECORDER = -1,
	TRANSFORM = 1,
	CAMERAPIVOT = 2,
	USERVEHICLE_WHEELS = 3,
	USERVEHICLE_WIPERS = 4,
	USERVEHICLE_GLASS = 5,
	USERVEHICLE_BELLOW = 6,
	USERVEHICLE_DOOR = 7,
	USERVEHICLE_LIGHTS = 8,
	USERVEHICLE_OPTIONALGO = 9,
	USERVEHICLE_REARVIEWS = 22,
	USERVEHICLE_HANDLEBAR = 23,

	/// <summary>
	/// Members are grouped by subject rather than by value, so check the highest used number, 25,
	/// before adding one.
	/// </summary>
	SNOWPLOW_BLADES = 24,

	PEDESTRIAN_ANIMATION = 10,
	CYCLIST_ANIMATION = 11,

	TRAFFICVEHICLE_BASEINFO = 12,
	TRAFFICVEHICLE_LIGHTS = 13,
	TRAFFICVEHICLE_WHEELS = 14,
	TRAFFICVEHICLE_PARTICLES = 15,
	TRAFFIC_BUSSTOPS = 16,
	TRAFFIC_LIGHTS = 17,
	TRAFFIC_CRASH = 21,
	ENVIRONMENT = 18,
	VEHICLE_SKIN = 19,
	PARTICLE_SYSTEM = 20,
	CROSSING_ENTITY_ANIMATOR = 25,
}
}
