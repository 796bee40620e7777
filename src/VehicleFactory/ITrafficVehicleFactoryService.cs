namespace VehicleFactory
{
    /// <summary>
    /// The service that builds the traffic vehicles, as the traffic service holds it. Its members
    /// come with the traffic service's callers.
    /// </summary>
    public interface ITrafficVehicleFactoryService
    {
    }
}
