/*
 * Scene service that spawns the user vehicle at a default place, at a Transform, or at a position
 * and rotation, with start and completion events and a spawning flag. It exposes the main vehicle,
 * its trailers and the last vehicle, and can be enumerated over all user vehicles. It also reports
 * a remote vehicle.
 */
using System;
using UnityEngine;
using TellaDor.Services;
using TellaDor.Vehicles;
using System.Collections.Generic;

namespace VehicleDynamics
{
    public interface IVehicleService : ISceneService, IEnumerable<IUserVehicle>
    {
        VehicleDatabase.UserVehicleHelper StaticInfo { get; }

        VehicleDatabase.UserVehicleHelper RemoteStaticInfo { get; }

        void SubscribeVehicleReady(Action callback);

        bool IsSpawning { get; }

        event Action OnStartSpawn;

        event Action OnCompletedSpawn;

        void Spawn();

        void Spawn(Transform t);

        void Spawn(Vector3 position, Quaternion rotation);

        bool HasTrailers { get; }

        IUserVehicle MainVehicle { get; }

        IUserVehicle[] Trailers { get; }

        IUserVehicle LastVehicle { get; }

        IUserVehicle GetUserVehicleWithChild(Transform t);

        event Action OnRemoteVehicle;

        bool IsRemoteVehicle(Transform t);

        IRemoteVehicleHelper RemoteMotorVehicle { get;  }
    }
}
