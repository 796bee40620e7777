using TellaDor.Services;
using VehicleDatabase;

namespace VehicleFactory
{
    /// <summary>
    /// Scene service that reads which catalogue set-up the exercise drives.
    /// </summary>
    public interface IVehicleConfigurationParserService : ISceneService
    {
        UserVehicleHelper UserVehicleStaticInfo { get; }
    }
}
