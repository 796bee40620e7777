/*
 * Creates the Infractions object for InfractionService. Each call instantiates the prefab injected
 * with id "infractions" in a new sub-container of the given container. It then passes the prefab's
 * transform and "Events" to TransformUtils.AddTransformTo and returns its Infractions component.
 */
using Zenject;
using UnityEngine;

namespace TellaDor.Services
{
    public class InfractionFactory : IFactory<Infractions>
    {
        readonly DiContainer _container;
        readonly Infractions _infractionsPrefab;

        public InfractionFactory(DiContainer container, [Inject(Id = "infractions")]Infractions infractionsPrefab)
        {
            _container = container;
            _infractionsPrefab = infractionsPrefab;
        }

        Infractions IFactory<Infractions>.Create()
        {
            DiContainer subContainer = _container.CreateSubContainer();
            GameObject gameObject = subContainer.InstantiatePrefab(_infractionsPrefab);

            TransformUtils.AddTransformTo(gameObject.transform, "Events");

            return gameObject.GetComponent<Infractions>();
        }
    }
}
