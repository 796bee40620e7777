using System.Collections.Generic;
using TellaDor.Services;
using VehicleDatabase;

namespace VehicleFactory
{
    /// <summary>
    /// Scene service holding the factories of the exercise's user vehicle: its motor vehicle and its
    /// trailers, in coupling order.
    /// </summary>
    public interface IVehicleFactoryService : ISceneService
    {
        UserVehicleHelper UserVehicleStaticInfo { get; }

        VehicleFactory MotorVehicleFactory { get; }

        List<VehicleFactory> TrailerFactories { get; }
    }
}
