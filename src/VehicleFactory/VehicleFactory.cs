using TellaDor.Exceptions;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace VehicleFactory
{
    /// <summary>
    /// Instantiates the pieces of one motor vehicle or trailer from their loaded prefabs, injected
    /// by the scene's container.
    /// </summary>
    public class VehicleFactory
    {
        private readonly VehiclePiecesCollection.Pieces pieces;
        private readonly DiContainer container;

        public VehicleFactory(VehiclePiecesCollection.Pieces pieces, DiContainer container)
        {
            this.pieces = pieces;
            this.container = container;
        }

        /// <summary>
        /// The database id of the vehicle this factory builds.
        /// </summary>
        public int Id
        {
            get { return pieces.Id; }
        }

        public VehiclePiecesCollection.Pieces Pieces
        {
            get { return pieces; }
        }

        /// <summary>
        /// The root holds the user vehicle behaviour; the other pieces hang from it.
        /// </summary>
        public BaseUserVehicle InstantiateRoot()
        {
            return GetComponentInPiece<BaseUserVehicle>(Instantiate(pieces.RootPrefab));
        }

        public GameObject InstantiatePhysics()
        {
            return Instantiate(pieces.PhysicsPrefab);
        }

        public GameObject InstantiateModel3D()
        {
            return Instantiate(pieces.Model3DPrefab);
        }

        public VehicleLightsDescriptor InstantiateLights()
        {
            return GetComponentInPiece<VehicleLightsDescriptor>(Instantiate(pieces.LightsPrefab));
        }

        public GameObject InstantiateRearviewPivots()
        {
            return Instantiate(pieces.RearviewPivotsPrefab);
        }

        public GameObject InstantiateSounds()
        {
            return Instantiate(pieces.SoundsPrefab);
        }

        /// <summary>
        /// A piece that the vehicle has not, or that is not loaded, raises the prefab-not-found
        /// error.
        /// </summary>
        private GameObject Instantiate(VehiclePiece piece)
        {
            if (piece == null || !piece.IsLoaded)
            {
                string entity = piece == null ? string.Empty : piece.EntityName;
                throw new SMKException(ErrorCodes.GROUP_VEHICLE_FACTORY, ErrorCodes.CODE_VEHICLEFACTORY_PREFAB_NOT_FOUND,
                    string.Format("Vehicle {0}: piece '{1}' not loaded", pieces.Id, entity));
            }
            return container.InstantiatePrefab(piece.Prefab);
        }

        private T GetComponentInPiece<T>(GameObject instance) where T : Component
        {
            T component = instance.GetComponent<T>();
            if (component == null)
            {
                throw new SMKException(ErrorCodes.GROUP_VEHICLE_FACTORY, ErrorCodes.CODE_COMPONENT_NOT_FOUND_IN_VEHICLE_PIECE,
                    string.Format("Vehicle {0}: {1} not found in {2}", pieces.Id, typeof(T).Name, instance.name));
            }
            return component;
        }
    }
}
