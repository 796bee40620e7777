/// <summary>
/// The cabin controls the vehicle's sounds listen to, as the input service's action ids: the
/// camera buttons (the driving view, and the outside views), the horn, the passengers' stop bell
/// and the key held at start.
/// </summary>
public static class ControlMappingTypes
{
    public const int VICANGUT2 = RewiredActions.Camera_Driving;
    public const int VICANGUT3A = RewiredActions.Camera_External;
    public const int VICANGUT3B = RewiredActions.Camera_Traffic;
    public const int VICANGUT4LEFT = RewiredActions.Camera_Scene;
    public const int VICANGUT4RIGHT = RewiredActions.Camera_Cinematic;
    public const int BOCINA = RewiredActions.Vehicle_Horn;
    public const int BUS_BELL = RewiredActions.Traffic_BusStopRequest;
    public const int KEYSTARTOFF = RewiredActions.Vehicle_Key2;
}
