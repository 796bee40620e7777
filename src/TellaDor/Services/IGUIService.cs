/*
 * Global HUD service contract, also IDisposable, covering screens, popups, messages, atlases and
 * HUD widgets. It exposes the IConfiguration, a Zenject DiContainer, an event hub and the
 * monitors. It changes screens by trigger string, optionally passing screen data and a
 * string-to-bool signal callback. ShowPopup builds popups from IPopupData with an optional prefab
 * key, signal callback and POPUP_CLOSE_MODE for already stacked popups, and every overload returns
 * an IPopupPanel.
 */
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.ZMS;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public interface IGUIService : IGlobalService, IDisposable
    {
        IEventHUB EventHUB { get; }
        IConfiguration Configuration { get; }
        List<HUDMonitor> GetMonitors { get; }

        IHScreen CurrentScreen { get; }
        DiContainer Container { get; }

        Dictionary<string, UnityEngine.Object> TypeHudElementsCache { get; }
        /// <summary>
        /// The Inject attribute names the Zenject binding id descriptorsToComponents for this map.
        /// </summary>
        [Inject(Id = "descriptorsToComponents")]
        Dictionary<string, string> DescriptorToComponent { get; }

        Dictionary<string, string> DefaultParameters { get; }

        /// <summary>
        /// Has the same Func&lt;string, bool&gt; shape as the signalCallback parameters of
        /// ChangeScreen and ShowPopup.
        /// </summary>
        Func<string, bool> CurrentScreenCallback { get; }

        #region Messages_Methods
        /// <summary>
        /// These mirror ICanShowMessages, where the string and no-argument forms are marked
        /// obsolete in favour of this IHUDMessage form.
        /// </summary>
        void ShowMessage(IHUDMessage message);
        void ShowMessage(string message);
        void ShowMessage();
        void HideMessage();
        #endregion

        #region Popups_Methods
        IPopupPanel ShowPopup(IPopupData data);
        IPopupPanel ShowPopup(IPopupData data, string prefabKey);

        IPopupPanel ShowPopup(IPopupData data, Func<string, bool> signalCallback);
        IPopupPanel ShowPopup(IPopupData data, string prefabKey, Func<string, bool> signalCallback);

        IPopupPanel ShowPopup(IPopupData data, POPUP_CLOSE_MODE closeStackedPopups);
        IPopupPanel ShowPopup(IPopupData data, string prefabKey, POPUP_CLOSE_MODE closeStackedPopups);

        IPopupPanel ShowPopup(IPopupData data, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups);
        IPopupPanel ShowPopup(IPopupData data, string prefabKey, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups);

        IPopupPanel ShowConfigurationNoAvailablePopup();

        void CloseAllPopups();

        void CloseLastPopup();
        #endregion


        #region Screens_Methods
        void ChangeScreen(string trigger);
        void ChangeScreen(string trigger, object screenData);
        void ChangeScreen(string trigger, object screenData, Func<string, bool> signalCallback);

        void EvaluatePopupSignal(string trigger);
        void ConfigureStateMachine();
        #endregion

        /// <summary>
        /// Initialize reports back through a callback taking a bool, two ints and a string.
        /// </summary>
        void Initialize(Action<bool, int, int, string> callback);
        void EnableMouse(bool active);

        /// <summary>
        /// Esconde todas las pantallas.
        /// </summary>
        void HideAllScreens();


        /// <summary>
        /// Obtiene el estado inicial para este proyecto. Si hay definida una pantalla estática en el config entonces se obtiene
        /// el Static Screen State, si no hay, se obtiene el Main Menu State.
        /// </summary>
        /// <returns>PROXY(IHScreenState)</returns>
        ProxyScreen GetInitialScreenState();
        ProxyScreen GetNullScreenState();

        GameObject GetUIRoot();

        /// <summary>
        /// GetAtlas returns an Atlas and also takes an onAtlasReady callback that receives a
        /// UnityEngine.Object.
        /// </summary>
        Atlas GetAtlas(string keyName, Action<UnityEngine.Object> onAtlasReady);

        /// <summary>
        /// Takes the atlas entries as a System.Xml XmlNodeList.
        /// </summary>
        void CreateAtlasCache(XmlNodeList atlases);

        void NotifyEventMessage(IGUIServiceMessage guiMessage);

        IAnimDefinition GetAnimationDefinition(string name);

        /// <summary>
        /// CreateHUDElement takes a type string and a parent GameObject and returns an HWidget,
        /// while DestroyHUDElement takes only a parent GameObject.
        /// </summary>
        HWidget CreateHUDElement(string type, GameObject parent);
        void DestroyHUDElement(GameObject parent);

        void SubscribeSceneGUI(ISceneGUIService sceneGuiService);
    }
}
