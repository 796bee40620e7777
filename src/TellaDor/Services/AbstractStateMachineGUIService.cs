/*
 * Runs a Unity HUD as a screen state machine with a stack of popups, spread over one or more
 * monitor objects. GlobalInitialization calls PreInitialization, which takes the monitor count
 * from a HudScreenConfiguration asset and reads monitor offsets and an XML registry of screens,
 * popups, atlases and animations. Monitors are built once the camera service is ready, and
 * Initialize then caches widget prefabs from Resources and reports readiness through a callback.
 * ChangeScreen lets the previous callback veto a move, and ResolveScreenChange swaps proxy screens
 * and parents them into monitors. Popups are pushed on popupStack and closed from its top, while
 * subclasses supply the config path, atlas cache, state machine and default keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.HUD;
using TellaDor.Log;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.Services
{
    public abstract class AbstractStateMachineGUIService : SMKBehaviour, IGUIService
    {
        #region Constants

        protected static int MINMONITORS = 1;
		protected static int MAXMONITORS = 4;

        /// <summary>
        /// Static, so every subclass logs under one tag built from the IGUIService type name rather
        /// than from its own type.
        /// </summary>
        protected static string logTag = StringUtils.RemoveNamespaceFromClassName(typeof(IGUIService).ToString());

        /// <summary>
        /// All Services needs a Logger
        /// </summary>
        protected IExtendedLogger logger = LogManager.Instance.GetLogger();
        #endregion

        #region Serialized and Public Properties

        /// <summary>
        /// Injected separately from _configuration; this private copy feeds GetConfiguration and
        /// AddInputModule, while the Configuration property exposes _configuration.
        /// </summary>
        [Inject]
        private IConfiguration configuration;
        /// <summary>
        /// Used to build monitors and inject the event system; the Container property may instead
        /// hand out the scene GUI's container.
        /// </summary>
        [Inject]
        private DiContainer container;
        /// <summary>
        /// Filled by ParseMonitorsConfig; its Monitors are copied into monitorsConfiguration by id.
        /// </summary>
        private HMonitorContainer monitorDB;

        public DiContainer Container
        {
			// Once a scene GUI service has subscribed, widgets made by CreateHUDElement are
			// injected from its container; before that, from _container.
			get {return ObjectUtil.IsNotNull(sceneGUI) ? sceneGUI.Container : _container; }
        }

		public void SubscribeSceneGUI(ISceneGUIService sceneGuiService)
		{
			// Replaces any earlier subscription, so the last one wins.
			sceneGUI = sceneGuiService;
		}

        public IConfiguration Configuration
        {
            get { return _configuration; }
        }

        public IEventHUB EventHUB
        {
            get { return _eventHUB; }
        }

        [HideInInspector] 
        public Sprite m_ApplicationLogo;

        #endregion

        #region Injection

        [Inject] protected IEventHUB _eventHUB;
        [Inject] protected IConfiguration _configuration;
        [Inject] protected DiContainer _container;
        [Inject] protected IBundleService _bundleService;
        [Inject] protected IInputService input;
        [Inject] protected IGlobalCameraService globalCameraService;
        [Inject] protected TellaDor.Services.VR.IGlobalVRService globalVrService;
        [Inject] private ILocalizationService localization;

        /// <summary>
        /// Input action id bound to SetMonitorSettings in OnInputReady and unbound in SMKOnDisable.
        /// </summary>
        private const int actionMonitorSettings = 209;

        #endregion

        #region Service Properties

        public string ServiceName
        {
            get { return GetType().ToString(); }
        }

        public IBundleService BundleService
        {
            get { return _bundleService; }
        }

        #endregion
        #region Protected Properties

        /// <summary>
        /// Pairs of widget type (key) and prefab descriptor (value) read by CacheTypeHudElements; a
        /// descriptor may carry a suffix after a dot.
        /// </summary>
        [Inject(Id = "typeHudElements")]
        protected List<Param> _typeHudElementMap;

        private ISceneGUIService sceneGUI;
        #endregion

        #region Protected Methods

        public abstract string GetGUIManagerConfigPath();

        #endregion

        #region Private Properties

        /// <summary>
        /// Set true only at the end of BundleServiceOnLoad and polled by
        /// WaitUntilHudElementCacheIsReady.
        /// </summary>
        private bool HUDElementsCacheReady;

        /// <summary>
        /// Widget type to loaded prefab; several types can share one prefab.
        /// </summary>
        private Dictionary<string, UnityEngine.Object> _TypeHudElementsCache;

        /// <summary>
        /// Descriptor cut at its first dot, mapped to the widget types that use it; built in
        /// CacheTypeHudElements and read back in BundleServiceOnLoad.
        /// </summary>
        private Dictionary<string, List<string>> _PrefabNameToType;

        private Dictionary<string, string> _DescriptorToComponent;

        #endregion

        #region Getters and Setters

        public Dictionary<string, UnityEngine.Object> TypeHudElementsCache
        {
            get { return _TypeHudElementsCache; }
            private set { _TypeHudElementsCache = value; }
        }

        [Inject(Id = "descriptorsToComponents")]
        public Dictionary<string, string> DescriptorToComponent
        {
            get { return _DescriptorToComponent; }
            private set { _DescriptorToComponent = value; }
        }


        protected bool _IsServiceReady;
        public bool IsServiceReady
        {
            get { return _IsServiceReady; }
        }
      

        /// <summary>
        /// Defaults to 4, but PreInitialization overwrites it with the number of configured HUD
        /// positions before ParseMonitorsConfig reads it.
        /// </summary>
        protected int m_numMonitors = 4;
        public int numMonitors
        {
            get { return m_numMonitors; }
            set { m_numMonitors = value; }
        }

        /// <summary>
        /// Filled in CalculateMonitors in HUD position order, so each list index equals that
        /// monitor's Id.
        /// </summary>
        protected List<HUDMonitor> Monitors = new List<HUDMonitor>();

        public List<HUDMonitor> GetMonitors 
        {
            get { return Monitors; }
        }

        public IHScreen CurrentScreen
        {
            // Only the first prefab screen of the current proxy is exposed; it is the one that
            // popups send back and bring to the front.
            get { return m_currentScreen != null ? m_currentScreen.screens[0] : null; }
        }

        #endregion

        #region IGUIService Implementation

        public abstract event ServiceReady OnServiceReady;
        public abstract event ServiceInitializationFailed OnServiceFailed;

        public abstract void ConfigureStateMachine();

        /// <summary>
        /// Set in CalculateMonitors to a monitor placed at a Left or Eyes position; if none is, it
        /// stays null and every monitor takes the non-main branch when backgrounds are set.
        /// </summary>
        protected HUDMonitor m_MainMonitor;

        public Camera HUDMainCamera;
        public GameObject mdMonitorPrefab;
        public GameObject oldMonitorPrefab;
        //actual ctive screen referece
        protected ProxyScreen m_currentScreen;

        public abstract ProxyScreen GetInitialScreenState();

        public abstract ProxyScreen GetNullScreenState();

        public abstract void HideAllScreens();

        public abstract GameObject GetUIRoot();

        public abstract void NotifyEventMessage(IGUIServiceMessage guiMessage);

        //screen registry
        protected Dictionary<string, ProxyScreen> screenRegistry;

        //atlas registry
        protected Dictionary<string, ProxyAtlas> atlasRegistry;

        //popup registry
        protected Dictionary<string, ProxyPopup> popupRegistry;

        //anim definition registry
        protected Dictionary<string, IAnimDefinition> animDefinitions;

        //Monitors configuration registry
        protected Dictionary<string, HMonitor> monitorsConfiguration;

        //Default parameters
        protected Dictionary<string, string> m_defaultParameters;

        //data to pass to the incoming screen
        protected object currentScreenData;

        protected bool enableMouse;

        #region Popups

        //data to pass to popup
        protected ProxyPopup currentPopup;

        /// <summary>
        /// Its top is the visible popup; PreInitialization creates it with an initial capacity of
        /// 3, which only sizes storage.
        /// </summary>
        protected Stack<ProxyPopup> popupStack;

        #endregion

        /// <summary>
        /// Veto hook from the last accepted ChangeScreen: it receives each later trigger and can
        /// refuse it.
        /// </summary>
        protected Func<string, bool> m_signalCallback;

        public Dictionary<string, string> DefaultParameters
        {
            get { return m_defaultParameters;}
            set { m_defaultParameters = value; }
        }

        public void EnableMouse(bool active)
        {
        }

        public Func<string, bool> CurrentScreenCallback
        {
            get { return m_signalCallback; }
        }

        public Atlas GetAtlas(string keyName, Action<UnityEngine.Object> onAtlasReady)
        {
            // Returns null for an unknown key; otherwise onAtlasReady is handed to the proxy's
            // GetAtlas.
            if (atlasRegistry.ContainsKey(keyName))
            {
                return atlasRegistry[keyName].GetAtlas(onAtlasReady);
            }
            return null;
        }

        public IAnimDefinition GetAnimationDefinition(string name)
        {
            if (animDefinitions.ContainsKey(name))
            {
                return animDefinitions[name];
            }
            return null;
        }

        public HMonitor GetMonitorsConfiguration(string id)
        {
            // resetConfigurationMonitor looks entries up with the monitor index as a string.
            if (monitorsConfiguration.ContainsKey(id))
            {
                return monitorsConfiguration[id];
            }
            return null;
        }

        public HUDMonitor GetMonitor(int id)
        {
            // Indexes Monitors directly, which matches each monitor's Id; an out-of-range id
            // throws ArgumentOutOfRangeException.
            return Monitors[id];
        }

        public virtual void GlobalInitialization()
        {
            // PreInitialization builds the registries and arranges monitor creation; Initialize
            // then caches widget prefabs and reports through InitializationCallback.
            PreInitialization();
            Initialize(this.InitializationCallback);
        }

        protected void PreInitialization()
        {
            // The count comes from the HUD position asset and must be set before
            // ParseMonitorsConfig, which passes it to the monitor loader.
            numMonitors = GetConfiguration().hudPositions.Count;

            ParseMonitorsConfig();
            ParseGUIManagerConfig(GetGUIManagerConfigPath());
            popupStack = new Stack<ProxyPopup>(3);

            ConfigureStateMachine();

            // The input service may become ready later; OnInputReady detaches itself after binding
            // the monitor settings action.
            input.OnServiceReady += OnInputReady;

            // Monitors need the camera service for display widths and multi-display checks, so
            // they are built now or when it signals ready.
            if (globalCameraService.IsServiceReady)
            {
	            FinishInitialization(null);
            }
            else
            {
	            globalCameraService.OnServiceReady += FinishInitialization;
            }
        }

        private HudScreenConfiguration GetConfiguration()
        {
            // Picks the VR or non-VR HUD position asset from the product model and loads it from
            // Resources on each call; PreInitialization and CalculateMonitors both read it.
            return (Resources.Load<HudScreenConfiguration>(globalVrService.IsVR()
                ? configuration.ProductModel.HudPositionConfigurationVR
                : configuration.ProductModel.HudPositionConfiguration));
        }

        private void FinishInitialization(IService service)
        {
	        // A null service marks the direct call from PreInitialization; a non-null one means
	        // the ready event fired, so the handler detaches and runs only once.
	        if (ObjectUtil.IsNotNull(service))
	        {
                globalCameraService.OnServiceReady -= FinishInitialization;
	        }

	        // On a single display the popups and screens need one overlay canvas on this object,
	        // with its raycaster for the pointer; multi-display monitors bring their own per display.
	        if (!globalCameraService.IsMultiDisplay())
	        {
		        var canvas = gameObject.AddComponent<Canvas>();
		        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
		        gameObject.AddComponent<GraphicRaycaster>();
	        }

	        CalculateMonitors();
        }

        private void OnInputReady(IService service)
        {
	        // Detaching first keeps this a one-shot handler even if the input service signals
	        // ready again.
	        input.OnServiceReady -= OnInputReady;

	        input.SubscribeButtonPressed(SetMonitorSettings, actionMonitorSettings);
        }

		private void SetMonitorSettings(InputEventData inputEventData)
		{
			// Opens the monitor settings popup on the main monitor: defaultMonitor true makes
			// ShowPopup ignore numMonitorContainer, hideScreenOnShow false leaves the screen in
			// front, and LAST closes the top popup before this one is pushed.
			MonitorSettingsPopupData monitorSettings = ScriptableObject.CreateInstance<MonitorSettingsPopupData>();
			monitorSettings.title = "Monitor settings";
			monitorSettings.hideScreenOnShow = false;
			monitorSettings.defaultMonitor = true;
			monitorSettings.numMonitorContainer = -1;
			monitorSettings.autoClose = false;
			monitorSettings.buttons = (int)DefaultPopupButtonsTypes.OkButtonPopUp;

			ShowPopup(monitorSettings, "MonitorSettingsPrefab", POPUP_CLOSE_MODE.LAST);
		}

        //Init
        public virtual void Initialize(Action<bool, int, int, string> callback)
        {
	        try
	        {
		        CacheTypeHudElements();
	        }
	        catch (Exception ex)
	        {
		        // Cache failures reach the caller through the callback, with InitializationError,
		        // GUIErrorParse and the exception message, instead of being thrown.
		        callback(false, (int) ErrorType.InitializationError, (int) DisplayErrorCode.GUIErrorParse, ex.Message);
	        }

            // The wait starts whether or not caching threw, and it reports success only after
            // HUDElementsCacheReady is set. On success the flag is already true, so the callback
            // runs inside StartCoroutine before Initialize returns.
            StartCoroutine(WaitUntilHudElementCacheIsReady(callback));
        }

        protected virtual void InitializationCallback(bool result, int groupError, int errorCode, string resultMessage)
        {
            // Only the success flag is kept; the error group, code and message are not stored.
            _IsServiceReady = result;                              
        }

        System.Collections.IEnumerator WaitUntilHudElementCacheIsReady(Action<bool, int, int, string> callback)
        {
            // Allocated once and reused, so the flag is polled every 0.1 seconds.
            var waitInterval = new WaitForSeconds(0.1f);

            while (HUDElementsCacheReady == false)
            {
                yield return waitInterval;
            }

            callback(true, 0,0, "Service Ready");
        }

        public virtual void ChangeScreen(string trigger)
        {
            ChangeScreen(trigger, null);
        }

        public virtual void ChangeScreen(string trigger, object screenData)
        {
            ChangeScreen(trigger, screenData, null);
        }
       
        public virtual void ChangeScreen(string trigger, object screenData, Func<string, bool> signalCallback)
        {
            // The callback from the previous accepted change acts as a gate. If it returns false,
            // nothing changes and the old callback and data stay. Example: a callback returning
            // trigger != "Exit" blocks ChangeScreen("Exit") but allows ChangeScreen("Menu"), which
            // then installs signalCallback.
            bool evaluation = true;
            if (m_signalCallback != null) evaluation = m_signalCallback(trigger);
            if (evaluation == true)
            {
                // Data and callback are stored before ResolveScreenChange, which reads
                // currentScreenData when it shows the screen.
                m_signalCallback = signalCallback;
                currentScreenData = screenData;
                ResolveScreenChange(trigger);
            }
        }

        protected virtual void ResolveScreenChange(string screen)
        {
            ProxyScreen oldScreenRef = m_currentScreen;
            // The trigger doubles as the screen id; an unknown one throws KeyNotFoundException
            // before any screen is touched.
            ProxyScreen newScreenRef = screenRegistry[screen];
            /*new screen*/
            if (oldScreenRef != newScreenRef)
            {
                // Null on the first change, so nothing is hidden then.
                if (oldScreenRef != null)
                {
                    oldScreenRef.HideScreen();

                    for (int i = 0; i < oldScreenRef.screens.Length; i++)
                    {
                        // Static screens survive the switch; others are deactivated before
                        // Destroy, because Unity's Destroy only takes effect at the end of the
                        // frame.
                        if (!oldScreenRef.screens[i].StaticScreen)
                        {
	                        oldScreenRef.screens[i].gameObject.SetActive(false);
                            UnityEngine.Object.Destroy(oldScreenRef.screens[i].gameObject);
                        }
                    }
                }

                // Assigned before ShowScreen, so CurrentScreen already returns the new screen
                // while it is being shown.
                m_currentScreen = newScreenRef;
                newScreenRef.ShowScreen(currentScreenData);

                for (int i = 0; i < newScreenRef.screens.Length; i++)
                {
                    // Each prefab screen of the proxy is moved to the monitor it names and
                    // stretched to fill it.
                    PositionateInMonitor(newScreenRef.screens[i].transform, newScreenRef.screens[i].GetMonitorIndexForThisScreen());
                }

                SetMonitorBackgrounds(newScreenRef.MustShowMonitorBackground());
                SetMonitorBackgroundLayers(newScreenRef.GetMaterialBackgroundName());
            }
            else
            {
                // Entering the same screen again only shows it with the new data; nothing is
                // destroyed or reparented.
                oldScreenRef.ShowScreen(currentScreenData);
                SetMonitorBackgrounds(oldScreenRef.MustShowMonitorBackground());
                SetMonitorBackgroundLayers(oldScreenRef.GetMaterialBackgroundName());
            }


        }

        public virtual void CloseAllPopups()
        {
            _CloseAllPopups();

            if (CurrentScreen != null)
            {
                // The screen is brought to the front even when no popup was open.
                CurrentScreen.GoFront();
            }
        }

        private void _CloseAllPopups()
        {
            // The do-while pops at least once. With an empty stack, Pop throws
            // InvalidOperationException and the catch absorbs it, so nothing changes. Afterwards
            // currentPopup still refers to the last popup closed.
            do
            {
                try
                {
                    currentPopup = popupStack.Pop();

                    if (currentPopup != null)
                    {
                        currentPopup.Close();
                    }
                }
                catch (Exception)
                {
                    //stack is empty!
                }
            } while (popupStack.Count > 0);
        }

        public virtual void CloseLastPopup()
        {
            _CloseLastPopup();

  	        // The screen comes to the front only when no popup remains; otherwise _CloseLastPopup
  	        // has already raised the next popup.
  	        if (popupStack.Count == 0 && CurrentScreen != null)
	        {
		        CurrentScreen.GoFront();
	        }           
        }

        private void _CloseLastPopup()
        {
            if (popupStack.Count == 0)
            {
                return;
            }

            currentPopup = popupStack.Pop();

            if (currentPopup != null)
            {
                currentPopup.Close();
            }


            // The popup underneath becomes current again, is raised and takes back the UI
            // selection.
            if (popupStack.Count > 0)
            {
                currentPopup = popupStack.Peek();
                currentPopup.GoFront();
                GameObject firtSelectedObject = currentPopup.firtSelectedObject;
                EventSystem.current.SetSelectedGameObject(currentPopup.firtSelectedObject);
            }
        }

        public virtual void EvaluatePopupSignal(string trigger)
        {
            // The trigger is not inspected: any popup signal closes every popup and raises the
            // screen.
            CloseAllPopups();
        }

        public virtual void ShowMessage(IHUDMessage message)
        {
            // Each message overload forwards to the current proxy screen and is skipped until the
            // first screen change.
            if (m_currentScreen != null)
            {
                m_currentScreen.ShowMessage(message);
            }
        }

        public virtual void ShowMessage(string message)
        {
            if (m_currentScreen != null)
            {
                m_currentScreen.ShowMessage(message);
            }
        }

        public void ShowMessage()
        {
            if (m_currentScreen != null)
            {
                m_currentScreen.ShowMessage();
            }
        }

        public void HideMessage()
        {
            if (m_currentScreen != null)
            {
                m_currentScreen.HideMessage();
            }
        }

        public virtual IPopupPanel ShowPopup(IPopupData data)
        {
            // The shorter overloads all lead into the four-argument ShowPopup, filling in the
            // subclass's default prefab key, a null callback and POPUP_CLOSE_MODE.NONE as needed.
            return ShowPopup(data, GetDefaultPopupPrefabKey(), null, POPUP_CLOSE_MODE.NONE);
        }

        public virtual IPopupPanel ShowPopup(IPopupData data, string prefabKey)
        {
            return ShowPopup(data, prefabKey, null, POPUP_CLOSE_MODE.NONE);
        }

        public virtual IPopupPanel ShowPopup(IPopupData data, Func<string, bool> signalCallback)
        {
            return ShowPopup(data, GetDefaultPopupPrefabKey(), signalCallback, POPUP_CLOSE_MODE.NONE);
        }

        public virtual IPopupPanel ShowPopup(IPopupData data, POPUP_CLOSE_MODE closeStackedPopups)
        {
            return ShowPopup(data, GetDefaultPopupPrefabKey(), null, closeStackedPopups);
        }

        public virtual IPopupPanel ShowPopup(IPopupData data, string prefabKey, POPUP_CLOSE_MODE closeStackedPopups)
        {
            return ShowPopup(data, prefabKey, null, closeStackedPopups);
        }

        public virtual IPopupPanel ShowPopup( IPopupData data, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups)
        {
            return ShowPopup(data, GetDefaultPopupPrefabKey(), signalCallback, closeStackedPopups);
        }

        public virtual IPopupPanel ShowPopup(IPopupData data, string prefabKey, Func<string, bool> signalCallback)
        {
            return ShowPopup(data, prefabKey, signalCallback, POPUP_CLOSE_MODE.NONE);
        }

        public virtual IPopupPanel ShowPopup(IPopupData data, string prefabKey, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups)
        {
            // An unknown prefabKey throws KeyNotFoundException from this lookup.
            ProxyPopup popup = popupRegistry[prefabKey];

            if (popup != null)
            {
                // By default the popup goes to the main monitor; otherwise numMonitorContainer
                // picks one, and -1 still works with one monitor since
                // PositionateInMonitor then forces index 0.
                int selectedMonitor = GetMonitorIndex(m_MainMonitor);

                if (!data.defaultMonitor)
                {
                    selectedMonitor = data.numMonitorContainer;
                }

                // hideScreenOnShow sends the first prefab screen of the current proxy behind the
                // popup.
                if (CurrentScreen != null && data.hideScreenOnShow)
                {
                    CurrentScreen.GoBack();
                }

                /* 2. Order: Manage the popup on top of others */
                if (closeStackedPopups == POPUP_CLOSE_MODE.NONE)
                {
                    // NONE stacks the new popup over the current one, which only moves back and
                    // stays on the stack.
                    if (currentPopup != null)
                    {
                        currentPopup.GoBack();
                    }
                }
                else if(closeStackedPopups == POPUP_CLOSE_MODE.LAST)
                {
                    // LAST pops and closes the top popup first, so the new one replaces it; any
                    // other mode empties the stack.
                    _CloseLastPopup();
                }
                else
                {
                    _CloseAllPopups();
                }
     
                // Pushed before showing, so the stack top matches the popup on display.
                popupStack.Push(popup);

                /* 3. Order: Position the new popup in the HUD */
                IPopupPanel popupPanel = popup.popupPanel;
                // The panel is reparented into the chosen monitor and stretched to fill it.
                PositionateInMonitor(((MonoBehaviour)popupPanel).transform, selectedMonitor);

                /* 4 Order: Show the panel */
                popup.Show(data, signalCallback);
                // Selection moves to the popup's first selectable object, so UI navigation starts
                // inside the popup.
                EventSystem.current.SetSelectedGameObject(popup.firtSelectedObject);
                popup.GoFront();

                // Recorded last; the next NONE-mode popup will send this one back.
                currentPopup = popup;
            }

            return popup.popupPanel;
        }

        public virtual IPopupPanel ShowConfigurationNoAvailablePopup()
        {
            // Builds a localized notice that closes itself (autoClose, closeAt 5) and replaces the
            // top popup through LAST.
            PopUpData data = ScriptableObject.CreateInstance<PopUpData>();

            data.title = localization.Get("hud_not_available_title");
            data.message = localization.Get("hud_not_available");
            data.closeAt = 5;
            data.hideScreenOnShow = false;
            data.autoClose = true;

            return ShowPopup(data, "DefaultBlockSmallPopupPrefab", POPUP_CLOSE_MODE.LAST);
        }
        
        public virtual HWidget CreateHUDElement(string type, GameObject parent)
        {
            UnityEngine.Object obj = null;

            // A type absent from _typeHudElementMap throws SMKException with GUIcreateElement
            // instead of returning null.
            if (TypeHudElementsCache.TryGetValue(type, out obj) == false)
            {
                var msg= "Type [" + type + "] doesn't exists in definition map file";
                throw new SMKException((int)ErrorType.InitializationError, (int)DisplayErrorCode.GUIcreateElement, msg);
            }

            var prefab = (GameObject)obj;
            var child = HUDTools.AddChild(parent, prefab);

            // The new child is injected from Container so its components get their bindings; the
            // returned HWidget is null if the prefab root has none.
            this.Container.InjectGameObject(child, true);

            return child.GetComponent<HWidget>();
        }

        void IGUIService.DestroyHUDElement(GameObject parent)
        {
            HUDTools.DestroyChildren(parent.transform);
        }
       

        #endregion

        #region Private Methods

		protected int GetMonitorIndex(HUDMonitor monitor)
		{
			// Linear search by reference; returns the match's Id, or 0 when the monitor is null or
			// absent, which is also the first monitor.
			foreach (HUDMonitor monitor_ in Monitors)
			{
				if (monitor_ == monitor)
				{
					return monitor_.Id;
				}
			}

			return 0;
		}
		
        protected void PositionateInMonitor(Transform t, int monitor)
        {
			// With a single monitor any index, even -1, goes to monitor 0; with several, the index
			// is used as given.
			int selectedMonitor = (Monitors.Count > 1) ? monitor : 0;
            HUDMonitor targetMonitor = Monitors[selectedMonitor];

            // worldPositionStays false keeps local values, which are then reset below.
            t.SetParent(targetMonitor.transform, false);

            var rectTransform = t.GetComponent<RectTransform>();

            if (rectTransform != null)
            {
                // Anchors at 0 and 1 with zero sizeDelta make the element fill its monitor
                // exactly, at unit scale and with no offset.
                rectTransform.anchorMax = Vector2.one;
                rectTransform.anchorMin = Vector2.zero;
                rectTransform.sizeDelta = Vector2.zero;

                rectTransform.localPosition = Vector3.zero;
                rectTransform.localScale = Vector3.one;
                rectTransform.anchoredPosition = Vector2.zero;
            }
        }

        protected void CacheTypeHudElements()
        {
            // Example: map {A: "Gauge.Big"}, {B: "Gauge.Small"}, {C: "Label"} gives prefabsNames
            // ["Gauge.Big", "Gauge.Small", "Label"] and _PrefabNameToType {"Gauge": [A, B],
            // "Label": [C]}.
            var descriptors = _typeHudElementMap.Select(item => item.value);
            // Distinct keeps full descriptors, so two suffixes of one prefab remain two entries
            // here.
            var prefabsNames = descriptors.Distinct().ToArray();

            _PrefabNameToType = new Dictionary<string, List<string>>(_typeHudElementMap.Count);

            for (int i = 0; i < _typeHudElementMap.Count; i++)
            {
                // Each widget type is grouped once under the descriptor cut at its first dot.
                if (_PrefabNameToType.Values.Any(list => list.Contains(_typeHudElementMap[i].key)) == false)
                {
                    string map = _typeHudElementMap[i].value;
                    int dotIndex = map.IndexOf('.');
                    string mapToPrefabName = null;

                    if (dotIndex >= 0)
                    {
                        mapToPrefabName = map.Substring(0, dotIndex);
                    }
                    else
                    {
                        mapToPrefabName = map;
                    }

                    // Later types with the same cut descriptor join the existing list.
                    if (_PrefabNameToType.ContainsKey(mapToPrefabName))
                    {
                        _PrefabNameToType[mapToPrefabName].Add(_typeHudElementMap[i].key);
                    }
                    else
                    {
                        var keyTypes = new List<string>(3);
                        keyTypes.Add(_typeHudElementMap[i].key);
                        _PrefabNameToType.Add(mapToPrefabName, keyTypes);
                    }
                }
            }
            
            // Runs synchronously; any exception raised inside propagates up to Initialize's catch.
            BundleServiceOnLoad(prefabsNames);
        }

        private void BundleServiceOnLoad(string[] prefabsNames)
        {
            // With the example above, "Gauge.Big" and "Gauge.Small" each load "Gauge" and both
            // assign A and B. Indexer assignment makes the repeat overwrite with the same prefab
            // instead of throwing, and each mapping is logged twice.
            _TypeHudElementsCache = new Dictionary<string, UnityEngine.Object>(prefabsNames.Length);

            for (int i = 0; i < prefabsNames.Length; i++)
            {
                UnityEngine.Object prefab = null;

                // Descriptors are cut at their first dot, so "Gauge.Big" loads the resource
                // "Gauge" and is indexed under "Gauge".
                string prefabName = prefabsNames[i].Split('.')[0];
                // Loaded synchronously by name from a Resources folder, not through the bundle
                // service.
                prefab = Resources.Load<UnityEngine.Object>(prefabName);

                // The lookup key is the same cut descriptor that keys _PrefabNameToType.
                List<string> keyTypes = _PrefabNameToType[prefabName];

                for(int j = 0; j < keyTypes.Count; j ++)
                {
                    string type = keyTypes[j];
                    _TypeHudElementsCache[type] = prefab;

                    string logMessage = string.Format("GameObject {0} mapped to {1}", prefab.name, StringUtils.RemoveNamespaceFromClassName(type));
                    logger.Log(logTag, logMessage);
                }
            }

            // Set only after every descriptor has been mapped, which releases the wait coroutine.
            HUDElementsCacheReady = true;
        }


        /// <summary>
        /// Parses the GUI manager configuration file.
        /// </summary>
        protected void ParseGUIManagerConfig(string file)
        {
            // With no path nothing is read, and the screen, atlas and popup registries stay
            // unassigned; animDefinitions keeps the empty map from SMKAwake.
            if (string.IsNullOrEmpty(file))
            {
                return;
            }

            var res = Resources.Load<TextAsset>(file);
            // Replaces the map made in SMKAwake.
            animDefinitions = new Dictionary<string, IAnimDefinition>();

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external references in the XML are not fetched while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(res.text);

            XmlNodeList screens = xmlDoc.SelectNodes("/guimanager/screens/screen");
            screenRegistry = new Dictionary<string, ProxyScreen>(screens.Count);
            for (int i = 0; i < screens.Count; i++)
            {
                XmlNode screen = screens.Item(i);
                // Screen ids must be unique, since Add throws on a repeat; prefabs="A,B" gives a
                // proxy with two prefabs, split on commas without trimming spaces.
                screenRegistry.Add(screen.Attributes["id"].Value, new ProxyScreen(this, screen.Attributes["prefabs"].Value.Split(new char[] { ',' })));
            }

            XmlNodeList atlases = xmlDoc.SelectNodes("/guimanager/atlases/atlas");
            // Sized from the node count but left empty here; CreateAtlasCache receives the atlas
            // nodes.
            atlasRegistry = new Dictionary<string, ProxyAtlas>(atlases.Count);

            XmlNodeList popups = xmlDoc.SelectNodes("/guimanager/popups/popup");
            popupRegistry = new Dictionary<string, ProxyPopup>(popups.Count);
            for (int i = 0; i < popups.Count; i++)
            {
                XmlNode popup = popups.Item(i);
                // One proxy per popup id; a repeated id throws from Add.
                popupRegistry.Add(popup.Attributes["id"].Value, new ProxyPopup(this, popup.Attributes["prefab"].Value));
            }

            // Runs after screens and popups are registered, with the raw atlas nodes.
            CreateAtlasCache(atlases);

            // A relative path; evaluated from the document node, it reaches the same elements as
            // the absolute paths above.
            XmlNodeList anims = xmlDoc.SelectNodes("guimanager/anims/anim");

            for (int i = 0; i < anims.Count; i++)
            {
                XmlNode anim = anims.Item(i);
                AnimDefinition b = new AnimDefinition();
                b.atlas = anim.Attributes["atlas"].Value;
                b.spritePrefix = anim.Attributes["prefix"].Value;
                // The duration parses with the invariant culture, so "0.05" reads the same on any
                // machine; any bad value throws out of PreInitialization.
                b.minValue = int.Parse(anim.Attributes["minValue"].Value);
                b.maxValue = int.Parse(anim.Attributes["maxValue"].Value);
                b.frameSeconds = float.Parse(anim.Attributes["duration"].Value, System.Globalization.CultureInfo.InvariantCulture);
                // Mode names must match ANIM_PLAYBACK_MODE exactly, including case; anything else
                // makes Enum.Parse throw ArgumentException.
                b.playbackType = (ANIM_PLAYBACK_MODE)System.Enum.Parse(typeof(ANIM_PLAYBACK_MODE), anim.Attributes["mode"].Value);
                // A duplicate animation name throws.
                animDefinitions.Add(anim.Attributes["name"].Value, b);
            }

            // The text has been fully parsed, so the TextAsset can be released.
            Resources.UnloadAsset(res);
        }

        /// <summary>
        /// Parses the GUI monitors configuration file.
        /// </summary>
        protected void ParseMonitorsConfig()
        {
            // The path is under Application.dataPath, not Resources, and numMonitors must already
            // hold the HUD position count.
            monitorDB = HMonitorContainer.LoadConfigFile(Application.dataPath + "/configuration/data/ConfigurationMonitors.xml", numMonitors);

            monitorsConfiguration = new Dictionary<string, HMonitor>();
            foreach (HMonitor mon in monitorDB.Monitors)
            {
                // Keys are the ids from the file; a duplicate id throws.
                monitorsConfiguration.Add(mon.id, mon);
            }
        }


        #endregion

        #region Operation

        #region Device Events

        protected override void SMKAwake()
        {
            // Created at wake so that GetAnimationDefinition returns null, not an error, before
            // the GUI config is parsed.
            animDefinitions = new Dictionary<string, IAnimDefinition>();
        }

        #endregion
        protected void ReleaseAtlas()
        {
            // Null when ParseGUIManagerConfig never ran or got no path, so disabling early does
            // nothing here.
            if (atlasRegistry == null)
            {
                return;
            }

            for (int i = 0; i < atlasRegistry.Values.Count; i++)
            {
                var atlasRef = atlasRegistry.Values.ElementAt(i);
                atlasRef.Release();
            }
        }

        /* Cambia los Background Layers de los monitores*/
        protected void SetMonitorBackgroundLayers(string materialName)
        {
            foreach (HUDMonitor mon in Monitors)
            {
                // Every non-main monitor gets the background layers; with one monitor none does.
                if (m_MainMonitor != mon)
                {
                    mon.ActivateBackgroundLayers(materialName);
                }
            }
        }

        protected void SetMonitorBackgrounds(bool visible)
        {
            // When visible, the main monitor is Active and the others Passive; when hidden, every
            // monitor is Blank. With no main monitor, all take the non-main branch.
            foreach (HUDMonitor mon in Monitors)
            {
                if (m_MainMonitor != mon)
                {
                    if (visible)
                        mon.setBackground(BackgroundStates.Passive);
                    else
                        mon.setBackground(BackgroundStates.Blank);
                }
                else
                {
                    if (visible)
                        mon.setBackground(BackgroundStates.Active);
                    else
                        mon.setBackground(BackgroundStates.Blank);
                }
            }
        }

        public override void SMKOnDisable()
        {
            // Atlases are released first; the null check skips unbinding when no input service is
            // present.
            ReleaseAtlas();

			if (input != null)
			{
				input.UnsubscribeButtonPressed(SetMonitorSettings, actionMonitorSettings);
			}
        }

        #endregion

        #region Private

        protected bool CalculateMonitors()
        {
			// Monitors are laid out left to right: with widths 1920 and 1280, monitor 0 sits at x
			// 0, monitor 1 at x 1920, and monitorW ends at 3200.
			HudScreenConfiguration hudPositions = GetConfiguration();
            // Multi-display uses mdMonitorPrefab, and each instance is then bound to its own
            // display and viewport.
            var monitorPrefab = globalCameraService.IsMultiDisplay() ? mdMonitorPrefab : oldMonitorPrefab;

			// The event system gets its input module once per call, before any monitor exists.
			AddInputModule();

			float monitorW = 0f;

			for (int i = 0; i < hudPositions.hudPositions.Count; i++)
            {
                // Instantiated through the Zenject container so the monitor's components receive
                // their injections.
                GameObject monitor = container.InstantiatePrefab(monitorPrefab);

                // Every monitor starts at the HUD camera's position with no rotation and is then
                // parented under this object.
                monitor.transform.position = HUDMainCamera.gameObject.transform.position;
                monitor.transform.rotation = Quaternion.identity;
                
                monitor.transform.SetParent(transform);

                if (globalCameraService.IsMultiDisplay())
                {
                    globalCameraService.SetDisplay(monitor.GetComponent<Camera>(), hudPositions.hudPositions[i]);
                    globalCameraService.SetDisplay(monitor.GetComponent<Canvas>(), hudPositions.hudPositions[i]);
                    globalCameraService.SetViewportRect(monitor.GetComponent<Camera>(), hudPositions.hudPositions[i]);
                }

                if (monitor != null)
                {
                    RectTransform rTrans = monitor.GetComponent<RectTransform>();

                    monitor.name = "Monitor " + i;

                    HUDMonitor m = monitor.GetComponent<HUDMonitor>();
                    m.Id = i;
					// The base position is stored so that setConfigurationMonitor and
					// resetConfigurationMonitor can add offsets to it.
					m.m_localPosition = new Vector3(monitorW, 0, 0);
                   
                    // Anchored to the parent's left edge and stretched vertically, with a fixed
                    // width from the camera service.
                    rTrans.anchorMax = new Vector2(0, 1);
                    rTrans.anchorMin = Vector2.zero;

                    rTrans.sizeDelta = new Vector2(globalCameraService.Width(hudPositions.hudPositions[i]), 0);                    

                    rTrans.localPosition = new Vector3(monitorW, 0);
                    rTrans.localScale = Vector3.one;
                    rTrans.anchoredPosition = new Vector2(monitorW, 0);
                      
                    Monitors.Add(m);
                    
                      // Moves the left edge along for the next monitor.
                      monitorW += globalCameraService.Width(hudPositions.hudPositions[i]);//hudPositions positions monitor start at

                    // Left or Eyes marks the main monitor; if several match, the last one wins.
                    if (hudPositions.hudPositions[i] == ScreenConfiguration.ScreenPosition.Left ||
                        hudPositions.hudPositions[i] == ScreenConfiguration.ScreenPosition.Eyes)
                    {
                        m_MainMonitor = m;
                        m.setBackground(BackgroundStates.Active);
                    }
                    else
                    {
                        m.setBackground(BackgroundStates.Passive);
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        private void AddInputModule()
        {
            // Requires an EventSystem among this object's children; otherwise
            // GetComponentInChildren returns null and reading gameObject throws.
            var eventSystem = GetComponentInChildren<EventSystem>().gameObject;

            // IsPI selects Unity's StandaloneInputModule; otherwise BabelInputModule is added.
            if (configuration.ProductModel.IsPI)
            {
                eventSystem.AddComponent<StandaloneInputModule>();
            }
            else
            {
                eventSystem.AddComponent<BabelInputModule>();
            }

            // Injects the event system object so the newly added module gets its dependencies.
            container.InjectGameObject(eventSystem);
        }

        public void setConfigurationMonitor(int monitor)
        {
            // Adds the monitor's current offsets to its base position and scale: base x 1920 with
            // offset x 10 gives x 1930, and a scale offset of 0.1 gives scale 1.1. z is forced to
            // 0.
            HUDMonitor mon = Monitors[monitor];
            RectTransform rTrans = mon.gameObject.GetComponent<RectTransform>();
            rTrans.localPosition = new Vector3(mon.m_localPosition.x + mon.m_offsetPosition.x, mon.m_localPosition.y + mon.m_offsetPosition.y, 0f);
            rTrans.localScale = new Vector3(1 + mon.m_offsetScale.x, 1 + mon.m_offsetScale.y, 1f);
        }

        public void resetConfigurationMonitor(int monitor)
        {
            // Discards live offsets and reloads them from monitorsConfiguration, then applies them
            // as setConfigurationMonitor does, also setting anchoredPosition and keeping the base
            // z.
            HUDMonitor mon = Monitors[monitor];
            RectTransform rTrans = mon.gameObject.GetComponent<RectTransform>();
            // Monitor config is keyed by the index as a string, "0", "1" and so on; a missing id
            // throws, and values parse with the invariant culture.
            mon.m_offsetPosition = new Vector3(float.Parse(monitorsConfiguration[monitor.ToString()].posX, System.Globalization.CultureInfo.InvariantCulture), float.Parse(monitorsConfiguration[monitor.ToString()].posY, System.Globalization.CultureInfo.InvariantCulture), 0);
            // Scale offsets are stored relative to 1, so scaleX "0.05" yields a local scale of
            // 1.05 below.
            mon.m_offsetScale = new Vector3(float.Parse(monitorsConfiguration[monitor.ToString()].scaleX, System.Globalization.CultureInfo.InvariantCulture), float.Parse(monitorsConfiguration[monitor.ToString()].scaleY, System.Globalization.CultureInfo.InvariantCulture), 0);
            rTrans.localPosition = new Vector3(mon.m_localPosition.x + mon.m_offsetPosition.x, mon.m_localPosition.y + mon.m_offsetPosition.y, mon.m_localPosition.z);
            rTrans.localScale = new Vector3(mon.m_offsetScale.x + 1, mon.m_offsetScale.y + 1, 1);
            rTrans.anchoredPosition = new Vector2(mon.m_localPosition.x + mon.m_offsetPosition.x, mon.m_localPosition.y + mon.m_offsetPosition.y);
        }
        #endregion

        #region VisualElements cache

        /// <summary>
        /// Called from ParseGUIManagerConfig after atlasRegistry is created empty and the popups
        /// are registered.
        /// </summary>
        public abstract void CreateAtlasCache(XmlNodeList atlases);

	    /// <summary>
	    /// Supplies the prefab key for ShowPopup overloads that take none; it must exist in
	    /// popupRegistry, or the lookup throws.
	    /// </summary>
	    public abstract string GetDefaultPopupPrefabKey();
	    public abstract string GetNullScreenName();

        #endregion

		#region IDispose

		public abstract void Dispose();

		#endregion
	}
}
