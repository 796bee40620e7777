/// <summary>
/// The input actions the vehicle's audio listens to, by the names of the cabin's controls: the
/// camera buttons (driving camera, then the outside ones), the horn, the key in its start position
/// and the bus stop bell. Their values are the actions' ids in RewiredActions.
/// </summary>
public static class ControlMappingTypes
{
	public const int VICANGUT2 = RewiredActions.Camera_Driving;
	public const int VICANGUT3A = RewiredActions.Camera_External;
	public const int VICANGUT3B = RewiredActions.Camera_Traffic;
	public const int VICANGUT4LEFT = RewiredActions.Camera_Scene;
	public const int VICANGUT4RIGHT = RewiredActions.Camera_Cinematic;
	public const int BOCINA = RewiredActions.Vehicle_Horn;
	public const int KEYSTARTOFF = RewiredActions.Vehicle_Key2;
	public const int BUS_BELL = RewiredActions.Traffic_BusStopRequest;
}
