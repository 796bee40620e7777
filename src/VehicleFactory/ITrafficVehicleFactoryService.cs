using System;
using TellaDor.Services;
using UnityEngine;

namespace VehicleFactory
{
    /// <summary>
    /// Scene service that builds traffic vehicles by id from their pieces (root, physics and 3D
    /// model), loaded through the spawn service.
    /// </summary>
    public interface ITrafficVehicleFactoryService : ISceneService
    {
        /// <summary>
        /// onVehicleCreated receives the root of the built vehicle once its pieces are loaded.
        /// </summary>
        void Create(TrafficVehicleInfo.Id vehicleId, Action<GameObject> onVehicleCreated);
    }
}
