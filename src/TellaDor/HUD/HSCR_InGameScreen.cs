/*
 * In-game screen that, after the base show, optionally adds a vehicle-specific panel. When the
 * vehicle's static HUD data names an additional panel, a prefab of that name is loaded as a
 * resource through the container and parented under the screen. Each descriptor on its root is
 * then mapped to handler components as in the base class, and those are shown with the same screen
 * data. Each call to ShowScreen spawns another panel instance.
 */
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HSCR_InGameScreen : AbstractHScreen
    {
        #region Attributes

        [Inject] protected IVehicleService vehicleService;

        #endregion

        #region Public methods

        public override bool MustShowMonitorBackground()
        {
            return false;
        }

		public override string GetMaterialBackgroundName()
		{
			return "mat_background_lines";
		}

        [Inject]
        public override void InitializeScreen()
        {
            base.InitializeScreen();
        }

        public override void ShowScreen(object screenData)
        {
            base.ShowScreen(screenData);
            List<AbstractHComponent> componentsToInstanciate = new List<AbstractHComponent>();
            // Spawn additional in-game panel
            if (vehicleService.StaticInfo.HudData.AdditionalIGPanel != null)
            {
                GameObject additionalPanel = vehicleService.StaticInfo.HudData.AdditionalIGPanel;
                // Only the object's name is used, so the prefab must be loadable as a resource
                // under that name.
                GameObject panelPrefabInstance = container.InstantiatePrefabResource(additionalPanel.name);
                panelPrefabInstance.transform.parent = transform;
                // GetComponents reads only the panel root, so descriptors on its children get no
                // handlers.
                AbstractHComponentDescriptor[] descriptorComponents = panelPrefabInstance.GetComponents<AbstractHComponentDescriptor>();
                for (int i = 0; i < descriptorComponents.Length; i++) {
                    var descriptor = descriptorComponents[i];
                    string type = descriptor.GetType().ToString();
                    string componentsTypes;
                    if (DescriptorToComponent.TryGetValue(type, out componentsTypes)) {
                        foreach (string component in componentsTypes.Split(',')) {
                            AbstractHComponent subcomponent = (AbstractHComponent)container.InstantiateComponent(System.Type.GetType(component.Trim()), panelPrefabInstance);
                            subcomponent.InitializeComponent(this, descriptorComponents[i]);
                            // These handlers are not registered, so HideScreen and the id-based
                            // calls don't reach them.
                            componentsToInstanciate.Add(subcomponent);
                        }
                    } else {
                        logger.LogError(logTag, "Handler doesn't exists for descriptor [" + type + "]");
                    }
                }
                foreach (var component in componentsToInstanciate) {
                    component.ShowComponent(screenData);
                }
            }
        }

        public override void HideScreen()
        {
            base.HideScreen();
        }

        #endregion
    }
}
