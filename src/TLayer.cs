/// <summary>
/// Layers used in the scene and their equivalent in number.
/// Another name for the enum is index of row in the Inspector
/// </summary>
public enum TLayer
{
	/// <summary>
	/// Members without a value count on from the last explicit one, e.g. Obstacle is 11 and Car is
	/// 20.
	/// </summary>
	Default, IgnoreRaycast, TransparentFX,

	// Custom layers:
	Ghost = 10, Obstacle, Exercise, AI_Car = 19, Car, VehicleLogic, Wheel, Digger, Shovel, Cargo, Water = 30,
	Road, Gravel, Stone,

	SandHolder,
	SandTerrain,
	SandCollider
}
