/*
 * Zenject factory that instantiates each audio prefab of a VehicleSounds asset under a given
 * parent, so their injections come from a child container.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public class VehicleSoundsFactory : IFactory<VehicleSounds, GameObject, bool>
    {
        readonly DiContainer container;
        public VehicleSoundsFactory(DiContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// Each call makes a new subcontainer and instantiates every prefab through it. It returns
        /// true in all cases, including when the array is empty.
        /// </summary>
        public bool Create(VehicleSounds param, GameObject parent)
        {
            DiContainer subcontainer = container.CreateSubContainer();

            foreach (GameObject prefab in param.audioPieces)
            {
                subcontainer.InstantiatePrefab(prefab).transform.SetParent(parent.transform);
            }

            return true;
        }

    }
}
