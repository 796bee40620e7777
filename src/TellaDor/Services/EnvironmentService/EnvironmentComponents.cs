/*
 * Creates the environment prefabs named in the injected settings through the DI container, so
 * those instances receive injection, and exposes them. InstantiateComponents builds the sun light,
 * wind zone and events objects, takes the DustCloudEnvironment from under the events object,
 * optionally adds a deformable surface beneath it, then sets IsReady and raises OnReady.
 * DestroyComponents destroys the instances it created.
 */
using System;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace TellaDor.Services.EnvironmentService
{
    public class EnvironmentComponents : IEnvironmentComponents
    {
        [Inject]
        private DiContainer _container;
        [Inject]
        private EnvironmentInstaller.Settings settings;
        [Inject]
        private ISceneryService _sceneryService;

        private GameObject _sunLightInstance;
        private GameObject _windZoneInstance;
        private GameObject _envEventsInstance;
        private GameObject _deformableSurfaceEnvironmentInstance;

        private IDeformableSurfaceEnvironment _deformableSurfaceEnvironment;
        private DustCloudEnvironment _dustCloudEnvironment;
        
        public event Action OnReady;
        public bool IsReady { get; private set; }

        public GameObject SunLight
        {
            get => _sunLightInstance;
            private set => _sunLightInstance = value;
        }

        public GameObject WindZone
        {
            get => _windZoneInstance;
            private set => _windZoneInstance = value;
        }

        public GameObject EnvEvents
        {
            get => _envEventsInstance;
            private set => _envEventsInstance = value;
        }

        public DustCloudEnvironment DustCloudEnvironment
        {
            get => _dustCloudEnvironment;
        }

        public IDeformableSurfaceEnvironment DeformableSurfaceEnvironment
        {
            get => _deformableSurfaceEnvironment;
        }

        public void InstantiateComponents()
        {
            SunLight = _container.InstantiatePrefab(settings._sunLight);
            WindZone = _container.InstantiatePrefab(settings._windZone);
            EnvEvents = _container.InstantiatePrefab(settings._envEvents);
            
            if(ObjectUtil.IsNotNull(EnvEvents))
            {
                // This stays null when the events prefab has no DustCloudEnvironment child, so
                // callers of DustCloudEnvironment must allow for null.
                _dustCloudEnvironment = EnvEvents.GetComponentInChildren<DustCloudEnvironment>();
            }

            if (settings.hasDeformableSurface)
            {
                _deformableSurfaceEnvironmentInstance = _container.InstantiatePrefab(settings._deformableSurface);
                // Parenting under the events object requires EnvEvents to exist, and destroying
                // EnvEvents destroys this child too.
                _deformableSurfaceEnvironmentInstance.transform.SetParent(EnvEvents.transform);
                // When hasDeformableSurface is off, this instance and DeformableSurfaceEnvironment
                // stay null.
                _deformableSurfaceEnvironment = _deformableSurfaceEnvironmentInstance.GetComponent<DeformableSurfaceEnvironment>();
            }
            
            // Ready is set before OnReady fires, so handlers see IsReady true and every instance
            // already assigned.
            IsReady = true;

            if(ObjectUtil.IsNotNull(OnReady))
                OnReady.Invoke();
        } 

        public void DestroyComponents()
        {
            GameObject.Destroy(_sunLightInstance);
            GameObject.Destroy(_windZoneInstance);
            GameObject.Destroy(_envEventsInstance);
            GameObject.Destroy(_deformableSurfaceEnvironmentInstance);
        } 
    }
}
