/*
 * Base HUD screen that turns descriptor components found under it into live handler components.
 * After injection, InitializeScreen caches every AbstractHComponentDescriptor in the hierarchy,
 * and ShowScreen must come after it, since it walks that array. For each descriptor, its full type
 * name is looked up in the injected descriptorsToComponents map, whose value is a comma-separated
 * list of component type names. Each of those is created on the descriptor's GameObject through
 * the DI container, initialised, registered by ComponentID and finally shown with the screen data.
 * HideScreen, ShowComponent and HideComponent then act through that registry, while GoBack and
 * GoFront dim or restore the screen and its selection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public abstract class AbstractHScreen: MonoBehaviour, IHScreen, IScreenHasSelectableObject, IStackable
	{
		protected IExtendedLogger logger;
		protected readonly string logTag = "AbstractHScreen";

		/// <summary>
		/// Screen properties.
		/// </summary>	
		[Inject]
		protected IGUIService _GUIService;

		[Inject]
		protected DiContainer container;

		[Inject(Id = "descriptorsToComponents")]
		protected Dictionary<string, string> DescriptorToComponent;

		/// <summary>
		/// Handlers created by ShowScreen, keyed by ComponentID; HideScreen and the id-based
		/// ShowComponent and HideComponent act only on what is in here.
		/// </summary>
		protected Dictionary<string, IHComponent> _ComponentsRegistry = new Dictionary<string, IHComponent>();
		
		protected AbstractHComponentDescriptor[] _ComponentsDescriptors;

		[SerializeField] protected bool _DebugMode;
		/// <summary>
		/// When set, ShowScreen does not create a handler type that already exists under the
		/// screen, and HideScreen leaves components visible.
		/// </summary>
		[SerializeField] protected bool _StaticScreen;

		public bool DebugMode { get{ return _DebugMode;  } set{ _DebugMode = value; } }
		public bool StaticScreen { get{ return _StaticScreen;  } set{ _StaticScreen = value; } }

		public GameObject firstSelectableObject { get; set;}

		GameObject m_lastSelectedObject;
		public GameObject lastSelectedObject
		{ 
			get
			{
				// Unity's bool conversion is false for both null and destroyed objects, so a
				// destroyed last selection also falls back to firstSelectableObject.
				if (m_lastSelectedObject)
					return m_lastSelectedObject;
				return firstSelectableObject;
			}
			set { m_lastSelectedObject = value; }
		}

		[SerializeField] protected GameObject m_defaultSelectedObjectInScreen;
		public virtual GameObject defaultSelectedObjectInScreen {
			get { return m_defaultSelectedObjectInScreen; }
			set { m_defaultSelectedObjectInScreen = value; }
		}

		protected GameObject m_lastSelectedObjectInScreen;
		public virtual GameObject lastSelectedObjectInScreen
		{
			get {return m_lastSelectedObjectInScreen;}
		}

		protected List<IHComponent> components
		{
			// Builds a fresh list from the registry on every access, so callers can't change the
			// registry through it.
			get{
				if(_ComponentsRegistry == null)
					return null;
				else
					return _ComponentsRegistry.Values.ToList();
			}
		}

		protected object screenData;

		public abstract bool MustShowMonitorBackground();
		public abstract string GetMaterialBackgroundName();

		protected void Awake ()
		{
			logger = LogManager.Instance.GetLogger ();
		}

		[Inject]
		public virtual void InitializeScreen()
		{
			_ComponentsDescriptors = transform.GetComponentsInChildren<AbstractHComponentDescriptor>();
		}

		public virtual void ShowScreen(object screenData)
		{
			this.screenData = screenData;
			List<AbstractHComponent> componentsToShow = new List<AbstractHComponent>();
			// Throws if InitializeScreen has not run, since _ComponentsDescriptors is still null.
			for(int i = 0; i < _ComponentsDescriptors.Length; i++)
			{
                AbstractHComponentDescriptor descriptor = _ComponentsDescriptors[i];
				string type = descriptor.GetType().ToString();
				string componentsTypes;
				if(DescriptorToComponent.TryGetValue(type, out componentsTypes)){
					// For a map value such as "A, B", the split gives "A" and " B", and Trim
					// removes the space before Type.GetType resolves the name.
					foreach(string component in componentsTypes.Split(','))
					{
						Type componentType = System.Type.GetType(component.Trim());
						// break leaves this descriptor's whole list, so once one existing
						// component is found, later types in the same entry are skipped too.
						if(StaticScreen && ObjectUtil.IsNotNull(GetComponentInChildren(componentType)))
						{
							break;
						}
                        // Creating through the container lets the new component receive its
                        // [Inject] members.
                        AbstractHComponent subcomponent = (AbstractHComponent)container.InstantiateComponent(componentType, descriptor.gameObject);
                        subcomponent.InitializeComponent(this, descriptor);
                        componentsToShow.Add(subcomponent);
                        RegisterComponent(subcomponent);
					}
				}else{
					logger.LogError(logTag, "Handler doesn't exists for descriptor [" + type + "]");
				}
			}
			// Every handler is created, initialised and registered before any of them is shown.
			foreach(var component in componentsToShow){
				component.ShowComponent(screenData);
			}
			// A screen with a default selection takes it when shown, so the cabin's menu buttons
			// reach it.
			if (defaultSelectedObjectInScreen != null)
			{
				EventSystem.current.SetSelectedGameObject(defaultSelectedObjectInScreen);
			}
		}

		public virtual void HideScreen()
		{	
			// A static screen keeps its components visible between shows.
			if(components == null || StaticScreen)
				return;
			foreach(IHComponent component in components)
			{
				component.HideComponent();
			}
		}

		public virtual void GoBack() 
		{
			// Half transparency with interaction and raycasts off; a screen without a CanvasGroup
			// is left as it is.
			CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
            if(canvasGroup != null)
            {
			    canvasGroup.alpha = 0.5f;
				canvasGroup.interactable = false;
				canvasGroup.blocksRaycasts = false;
            }
		}

        public virtual void GoFront() 
		{
			CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
            if(canvasGroup != null)
            {
			    canvasGroup.alpha = 1.0f;
				canvasGroup.interactable = true;
				canvasGroup.blocksRaycasts = true;
            }
			// lastSelectedObject already falls back to firstSelectableObject, so the default
			// object is selected only when both are unset.
			if (lastSelectedObject != null)
			{
				EventSystem.current.SetSelectedGameObject(lastSelectedObject);
			}
			else {
				EventSystem.current.SetSelectedGameObject(defaultSelectedObjectInScreen);
			}
		}

		/// <summary>
		/// Ids not in the registry are ignored.
		/// </summary>
		public void ShowComponent(string id)
		{
			if(_ComponentsRegistry.ContainsKey(id))
			{
				_ComponentsRegistry[id].ShowComponent();
			}
		}

		public void HideComponent(string id)
		{
			if(_ComponentsRegistry.ContainsKey(id))
			{
				_ComponentsRegistry[id].HideComponent();
			}
		}

        [Obsolete]
		public virtual bool MustShowStudentInfo()
		{
			return false;
		}

        /// <summary>
        /// Registers the component under its ComponentID, for ShowComponent and HideComponent.
        /// </summary>
        public virtual void RegisterComponent(IHComponent component) {
            // The indexer replaces any component already registered under the same ID instead of
            // throwing.
            _ComponentsRegistry[component.ComponentID] = component;
        }

        /// <summary>
        /// Index 0 unless a subclass overrides it; the screens here return values from 0 to 3.
        /// </summary>
        public virtual int GetMonitorIndexForThisScreen() {
            return 0;
        }
	}
}
