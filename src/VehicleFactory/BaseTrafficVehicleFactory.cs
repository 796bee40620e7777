using System;
using TellaDor.Exceptions;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace VehicleFactory
{
    /// <summary>
    /// Spawns the pieces of the traffic vehicle last loaded (vehicle) through the spawn service the
    /// pieces load through (Setup hands it to the factory): injected, and on every station for the
    /// pieces that have a NetworkIdentity.
    /// </summary>
    public class BaseTrafficVehicleFactory
    {
        private readonly DiContainer container;
        private ISpawnService spawnService;

        /// <summary>
        /// The piece collection the Instantiate* methods build from.
        /// </summary>
        protected TrafficVehiclePieceCollection vehicle;

        public BaseTrafficVehicleFactory(DiContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// Keeps the spawn service and reports the factory to onFactoryLoaded.
        /// </summary>
        public void Setup(ISpawnService spawnService, Action<BaseTrafficVehicleFactory> onFactoryLoaded)
        {
            this.spawnService = spawnService;
            if (onFactoryLoaded != null)
            {
                onFactoryLoaded(this);
            }
        }

        /// <summary>
        /// Ready once it has a container to build with and a spawn service to load through.
        /// </summary>
        public bool IsReady()
        {
            return container != null && spawnService != null;
        }

        public GameObject InstantiateRoot()
        {
            return Instantiate(vehicle.RootPrefab);
        }

        public GameObject InstantiatePhysics()
        {
            return Instantiate(vehicle.PhysicsPrefab);
        }

        public GameObject InstantiateGraphics()
        {
            return Instantiate(vehicle.Model3DPrefab);
        }

        /// <summary>
        /// A piece that is not loaded raises the prefab-not-found error.
        /// </summary>
        private GameObject Instantiate(VehiclePiece piece)
        {
            if (piece == null || !piece.IsLoaded)
            {
                string entity = piece == null ? string.Empty : piece.EntityName;
                throw new SMKException(ErrorCodes.GROUP_VEHICLE_FACTORY, ErrorCodes.CODE_VEHICLEFACTORY_PREFAB_NOT_FOUND,
                    string.Format("Traffic vehicle {0}: piece '{1}' not loaded", vehicle.Id, entity));
            }
            GameObject instance = null;
            spawnService.NetSpawn(piece.Prefab, spawned => instance = spawned);
            return instance;
        }
    }
}
