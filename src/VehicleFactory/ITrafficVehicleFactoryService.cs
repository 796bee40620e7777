using System;
using TellaDor.Services;
using UnityEngine;

namespace VehicleFactory
{
    /// <summary>
    /// Scene service that builds traffic vehicles by id and hands each one over once created.
    /// </summary>
    public interface ITrafficVehicleFactoryService : ISceneService
    {
        void Create(TrafficVehicleInfo.Id vehicleId, Action<GameObject> onVehicleCreated);
    }
}
