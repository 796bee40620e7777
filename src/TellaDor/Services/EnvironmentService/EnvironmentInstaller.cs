using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Binds the environment of a simulation scene: the prefabs of its components, the components,
    /// one modifier manager per TModifiers value in enum order (the service indexes the list by the
    /// enum value), the environment service and the ground's service from their prefabs.
    /// </summary>
    public class EnvironmentInstaller : MonoInstaller
    {
        /// <summary>
        /// The prefabs EnvironmentComponents instantiates; the deformable surface only when
        /// hasDeformableSurface is set.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public GameObject _sunLight;
            public GameObject _windZone;
            public GameObject _envEvents;
            public bool hasDeformableSurface;
            public GameObject _deformableSurface;
        }

        public Settings settings;

        public GameObject environmentService;

        /// <summary>
        /// The ground's service with the scene's ground materials.
        /// </summary>
        public GameObject physicEnvironmentService;

        public override void InstallBindings()
        {
            Container.BindInstance(settings);
            Container.Bind<IEnvironmentComponents>().To<EnvironmentComponents>().AsSingle();

            foreach (TModifiers modifierType in Enum.GetValues(typeof(TModifiers)))
            {
                BindModifiersManager(modifierType);
            }

            Container.Bind<IEnvironmentService>().To<EnvironmentService>().FromPrefab(environmentService).AsSingle();
            Container.Bind<ISceneService>().To<EnvironmentService>().FromPrefab(environmentService).AsSingle();
            Container.Bind(typeof(IPhysicEnvironmentService), typeof(ISceneService)).To<PhysicEnvironmentService>().FromPrefab(physicEnvironmentService).AsSingle();
        }

        /// <summary>
        /// Snow and wind have managers of their own; the other kinds use the base manager.
        /// </summary>
        private void BindModifiersManager(TModifiers modifierType)
        {
            switch (modifierType)
            {
                case TModifiers.SNOW:
                    Container.Bind<IModifiersManager>().To<SnowManager>().AsTransient();
                    break;
                case TModifiers.WIND:
                    Container.Bind<IModifiersManager>().To<WindManager>().AsTransient();
                    break;
                default:
                    Container.Bind<IModifiersManager>().FromMethod(context => context.Container.Instantiate<ModifiersManager>(new object[] { modifierType }));
                    break;
            }
        }
    }
}
