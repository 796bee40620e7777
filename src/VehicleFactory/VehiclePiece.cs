using System;
using TellaDor.Services;
using UnityEngine;

namespace VehicleFactory
{
    /// <summary>
    /// One prefab of a vehicle (root, physics, 3D model, lights...), named as the spawn service knows
    /// it. SetSpawnServiceAndLoad loads it; Prefab then holds the loaded template.
    /// </summary>
    [Serializable]
    public class VehiclePiece
    {
        [SerializeField] private string _entityName;

        private ISpawnService _spawnService;

        public string EntityName
        {
            get { return _entityName; }
        }

        /// <summary>
        /// A piece without a name is not part of its vehicle.
        /// </summary>
        public bool IsSet
        {
            get { return !string.IsNullOrEmpty(_entityName); }
        }

        public GameObject Prefab { get; private set; }

        public bool IsLoaded
        {
            get { return Prefab != null; }
        }

        /// <summary>
        /// Asks the spawn service for the entity and reports the piece to onPieceLoaded once its
        /// prefab is there.
        /// </summary>
        public void SetSpawnServiceAndLoad(ISpawnService spawnService, Action<VehiclePiece> onPieceLoaded)
        {
            _spawnService = spawnService;
            _spawnService.GetEntity(_entityName, prefab =>
            {
                Prefab = prefab;
                onPieceLoaded(this);
            });
        }

        /// <summary>
        /// Hands the loaded prefab back to the spawn service.
        /// </summary>
        public void Dispose()
        {
            if (IsLoaded && _spawnService != null)
            {
                _spawnService.Release(Prefab);
            }
            Prefab = null;
        }
    }
}
