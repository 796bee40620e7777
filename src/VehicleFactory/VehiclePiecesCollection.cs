using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;

namespace VehicleFactory
{
    /// <summary>
    /// The pieces of every user vehicle part of the database, by its id (motor vehicles and trailers
    /// share one id space, see AllVehiclesId). It sits beside the vehicle database service.
    /// </summary>
    public class VehiclePiecesCollection : MonoBehaviour
    {
        [SerializeField] private List<Pieces> _vehicles = new List<Pieces>();

        /// <summary>
        /// Returns null when no vehicle has this id.
        /// </summary>
        public Pieces GetById(int id)
        {
            return _vehicles.FirstOrDefault(vehicle => vehicle.Id == id);
        }

        /// <summary>
        /// The pieces of one motor vehicle or trailer: root, physics and 3D model, and the optional
        /// lights, rearview pivots and sounds (a piece without a name is left out).
        /// </summary>
        [Serializable]
        public class Pieces : GlobalPieceCollection
        {
            [SerializeField] private int _id;
            [SerializeField] private VehiclePiece _rootPrefab;
            [SerializeField] private VehiclePiece _physicsPrefab;
            [SerializeField] private VehiclePiece _model3DPrefab;
            [SerializeField] private VehiclePiece _lightsPrefab;
            [SerializeField] private VehiclePiece _rearviewPivotsPrefab;
            [SerializeField] private VehiclePiece _soundsPrefab;

            private Action<Pieces> onVehicleLoaded;

            public int Id
            {
                get { return _id; }
            }

            public VehiclePiece RootPrefab
            {
                get { return _rootPrefab; }
            }

            public VehiclePiece PhysicsPrefab
            {
                get { return _physicsPrefab; }
            }

            public VehiclePiece Model3DPrefab
            {
                get { return _model3DPrefab; }
            }

            public VehiclePiece LightsPrefab
            {
                get { return _lightsPrefab; }
            }

            public VehiclePiece RearviewPivotsPrefab
            {
                get { return _rearviewPivotsPrefab; }
            }

            public VehiclePiece SoundsPrefab
            {
                get { return _soundsPrefab; }
            }

            /// <summary>
            /// Loads all pieces and calls onVehicleLoaded once each piece reports itself loaded.
            /// </summary>
            public void Setup(ISpawnService spawnService, Action<Pieces> onVehicleLoaded)
            {
                RegisterAllPieces();

                remainingPiecesToBeLoaded = new List<VehiclePiece>(allPieces);

                this.onVehicleLoaded = onVehicleLoaded;

                foreach (var vehiclePart in allPieces)
                {
                    vehiclePart.SetSpawnServiceAndLoad(spawnService, OnPieceLoaded);
                }
            }

            private void OnPieceLoaded(VehiclePiece piece)
            {
                remainingPiecesToBeLoaded.Remove(piece);
                if (remainingPiecesToBeLoaded.Count <= 0 && onVehicleLoaded != null)
                {
                    onVehicleLoaded(this);
                }
            }

            protected override void RegisterAllPieces()
            {
                var pieces = new[] { _rootPrefab, _physicsPrefab, _model3DPrefab, _lightsPrefab, _rearviewPivotsPrefab, _soundsPrefab };
                allPieces = pieces.Where(piece => piece != null && piece.IsSet).ToList();
            }

            public void Dispose()
            {
                if (allPieces == null) return;
                foreach (var piece in allPieces)
                {
                    piece.Dispose();
                }
            }
        }
    }
}
