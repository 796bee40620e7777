/// <summary>
/// The driver's controls the data bus records, as the input service's action ids: the steering
/// wheel, the full beam switch and the wiper switch.
/// </summary>
public static class InputCatalog
{
    public const int STEERING = RewiredActions.Vehicle_Wheel;
    public const int HIGH_BEAM = RewiredActions.Lights_Full_Beam_Headlights;
    public const int WIPER_TYPE = RewiredActions.Vehicle_WiperSlow;
}
