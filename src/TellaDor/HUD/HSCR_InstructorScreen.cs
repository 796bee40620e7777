/*
 * Instructor screen on monitor 2 whose content is a panel built for the remote vehicle.
 * InitializeScreen builds it at once when a remote vehicle exists; otherwise it waits for the
 * OnRemoteVehicle event, whose handler unsubscribes and then builds it. ShowPanel runs at most
 * once, guarded by enabledPanel. It instantiates the instructor events panel resource, stretches
 * it over the screen, and creates, initialises and shows handlers for every descriptor in the
 * panel's hierarchy. ShowScreen only stores the screen data.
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
    public class HSCR_InstructorScreen : AbstractHScreen
    {
        [Inject] protected IVehicleService vehicleService;
        bool enabledPanel = false;

        public override int GetMonitorIndexForThisScreen() {
            return 2;
        }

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
            if (vehicleService.RemoteMotorVehicle == null)
                vehicleService.OnRemoteVehicle += OnRemoteVehicle;
            else
                ShowPanel();
        }

        void OnRemoteVehicle()
        {
            // Unsubscribing first means this handler runs for one event only.
            vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            ShowPanel();
        }

        public override void ShowScreen(object screenData)
        {
            // The base show is skipped, so no handlers are made for the descriptors cached by
            // InitializeScreen and the registry stays empty.
            this.screenData = screenData;
        }

        void ShowPanel()
        {
            if (enabledPanel == false && ObjectUtil.IsNotNull(vehicleService) && ObjectUtil.IsNotNull(vehicleService.RemoteMotorVehicle))
            {
			    List<AbstractHComponent> componentsToInstanciate = new List<AbstractHComponent>();
				// Spawn instructor events panel
                GameObject additionalPanel = vehicleService.RemoteStaticInfo.HudData.instructorEventsPanel;
                GameObject panelPrefabInstance = container.InstantiatePrefabResource(additionalPanel.name);
                panelPrefabInstance.transform.parent = transform;
                RectTransform panelRectTransform = panelPrefabInstance.GetComponent<RectTransform>();
                // Anchors at 0 and 1 with a zero size delta and anchored position make the panel
                // fill its parent exactly, at unit scale.
                panelRectTransform.anchorMax = Vector2.one;
                panelRectTransform.anchorMin = Vector2.zero;
                panelRectTransform.sizeDelta = Vector2.zero;
                panelRectTransform.localPosition = Vector3.zero;
                panelRectTransform.localScale = Vector3.one;
                panelRectTransform.anchoredPosition = Vector2.zero;
                // Unlike the other screens, descriptors are collected from the whole panel
                // hierarchy, and each handler goes on its own descriptor's GameObject.
                AbstractHComponentDescriptor[] descriptorComponents = panelPrefabInstance.GetComponentsInChildren<AbstractHComponentDescriptor>();
                for (int i = 0; i < descriptorComponents.Length; i++) {
                    var descriptor = descriptorComponents[i];
                    string type = descriptor.GetType().ToString();
                    string componentsTypes;
                    if (DescriptorToComponent.TryGetValue(type, out componentsTypes)) {
                        foreach (string component in componentsTypes.Split(',')) {
                            AbstractHComponent subcomponent = (AbstractHComponent)container.InstantiateComponent(System.Type.GetType(component.Trim()), descriptor.gameObject);
                            subcomponent.InitializeComponent(this, descriptor);
                            componentsToInstanciate.Add(subcomponent);
                        }
                    } else {
                        logger.LogError(logTag, "Handler doesn't exists for descriptor [" + type + "]");
                    }
                }
                foreach (var component in componentsToInstanciate) {
                    // screenData is whatever ShowScreen has stored so far; it is null if
                    // ShowScreen has not yet run when the panel is built.
                    component.ShowComponent(screenData);
                }
				enabledPanel = true;
            }
        }

        public override void HideScreen()
        {
            base.HideScreen();
        }
    }
}
