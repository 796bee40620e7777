namespace VehicleDynamics
{
    /// <summary>
    /// The dynamics of the motor vehicle, the part with the engine.
    /// </summary>
    public class MotorVehicle : Vehicle
    {
    }
}
