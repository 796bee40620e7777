/*
 * Dashboard screen that spawns the vehicle's dashboard prefab when shown, in place of the base
 * descriptor pass. ShowScreen returns early when the non-VR dashboard prefab is missing, in either
 * mode. Otherwise SpawnDashboard creates a pivot attached to the main vehicle, picks the VR or
 * desktop prefab, and places the instance under the pivot in VR or under the screen otherwise.
 * Descriptors on the instance root are then mapped to handler components added to that root, and
 * all of them are shown with the screen data.
 */
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using VehicleDynamics;
using TellaDor.Services.VR;

namespace TellaDor.HUD
{


    public class HSCR_LiftDashboard : AbstractHScreen
    {
        #region Attributes

        [Inject] protected IVehicleService vehicleService;
        [Inject] protected IGlobalVRService globalVrService;

        #endregion

        #region Public methods

        public override int GetMonitorIndexForThisScreen() {
            return 0;
        }

        public override bool MustShowMonitorBackground()
        {
            return false;
        }

        public override string GetMaterialBackgroundName()
        {
            return "mat_background";
        }

        [Inject]
        public override void InitializeScreen()
        {
            base.InitializeScreen();
        }

        public override void ShowScreen(object screenData)
        {
            // Every call spawns a new pivot and dashboard; nothing from a previous show is reused.
            List<AbstractHComponent> componentsToInstanciate = new List<AbstractHComponent>();
            if (vehicleService.StaticInfo.HudData.vehicleDashboard == null)
                return;

            GameObject dashboard = SpawnDashboard();

            // Only root descriptors count here, and the handlers are not registered, so HideScreen
            // does not reach them.
            AbstractHComponentDescriptor[] descriptorComponents = dashboard.GetComponents<AbstractHComponentDescriptor>();
            for (int i = 0; i < descriptorComponents.Length; i++)
            {
                var descriptor = descriptorComponents[i];
                string type = descriptor.GetType().ToString();
                string componentsTypes;
                if (DescriptorToComponent.TryGetValue(type, out componentsTypes))
                {
                    foreach (string component in componentsTypes.Split(','))
                    {
                        AbstractHComponent subcomponent = (AbstractHComponent)container.InstantiateComponent(System.Type.GetType(component.Trim()), dashboard);
                        subcomponent.InitializeComponent(this, descriptorComponents[i]);
                        componentsToInstanciate.Add(subcomponent);
                    }
                }
                else
                {
                    logger.LogError(logTag, "Handler doesn't exists for descriptor [" + type + "]");
                }
            }
            foreach (var component in componentsToInstanciate)
            {
                component.ShowComponent(screenData);
            }
        }

        private GameObject SpawnDashboard()
        {
            // The pivot is spawned in both modes but becomes the parent only in VR.
            GameObject pivotDashboardVR = SpawnPivot();
            GameObject dashboard = globalVrService.IsVR() ? vehicleService.StaticInfo.HudData.vehicleDashboardVR : vehicleService.StaticInfo.HudData.vehicleDashboard;
            // The prefab reference is instantiated directly through the container, unlike the
            // resource-by-name loading in the other screens.
            GameObject panelPrefabInstance = container.InstantiatePrefab(dashboard);
            if (!globalVrService.IsVR())
            {
                panelPrefabInstance.transform.parent = transform;
            }
            else
            {
                SetVRPivot(pivotDashboardVR, panelPrefabInstance);
            }
            return panelPrefabInstance;
        }

        private GameObject SpawnPivot()
        {
            GameObject pivotDashboardVRPrefab = vehicleService.StaticInfo.HudData.pivotDashboardVR;
            GameObject instance = container.InstantiatePrefab(pivotDashboardVRPrefab);
            // The pivot is handed to MainVehicle.AddChild right after it is created.
            vehicleService.MainVehicle.AddChild(instance.transform);
            return instance;
        }

        private void SetVRPivot(GameObject vrPivot, GameObject instance)
        {
            // Setting parent keeps the world pose, so the prefab's own local position, rotation
            // and scale are saved and written back, making them offsets from the pivot.
            Vector3 localPosition = instance.transform.localPosition;
            Quaternion localRotation = instance.transform.localRotation;
            Vector3 localScale = instance.transform.localScale;

            instance.transform.parent = vrPivot.transform;
            instance.transform.localPosition = localPosition;
            instance.transform.localRotation = localRotation;
            instance.transform.localScale = localScale;
        }

        public override void HideScreen()
        {
            base.HideScreen();
        }

        #endregion
    }
}
