using System;
using System.Collections.Generic;
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// The program's GUI service, bound as the global IGUIService from its prefab (the HUD camera,
    /// the monitor prefabs and an EventSystem child). Its screens and popups are those of the GUI
    /// manager configuration "GUIManagerConfig" in Resources.
    /// </summary>
    public class SimulatorGUIService : TellaDorGUIService
    {
        private const string GUI_MANAGER_CONFIG = "GUIManagerConfig";
        private const string SPLASH_SCREEN = "SplashScreen";
        private const string MAIN_MENU_SCREEN = "MainMenuScreen";
        private const string NULL_SCREEN = "NullScreen";
        private const string DEFAULT_POPUP = "DefaultPopupPrefab";

        public override string GetGUIManagerConfigPath()
        {
            return GUI_MANAGER_CONFIG;
        }

        public override string GetSplashScreenName()
        {
            return SPLASH_SCREEN;
        }

        public override string GetNullScreenName()
        {
            return NULL_SCREEN;
        }

        public override string GetDefaultPopupPrefabKey()
        {
            return DEFAULT_POPUP;
        }

        /// <summary>
        /// The machine starts with no screen: the first trigger shows its screen without hiding
        /// another.
        /// </summary>
        public override void ConfigureStateMachine()
        {
            m_currentScreen = null;
            m_signalCallback = null;
            currentScreenData = null;
        }

        public override ProxyScreen GetInitialScreenState()
        {
            return GetScreenState(MAIN_MENU_SCREEN);
        }

        public override ProxyScreen GetNullScreenState()
        {
            return GetScreenState(GetNullScreenName());
        }

        /// <summary>
        /// Hides the screens shown; the current one stays current, so showing it again shows it
        /// and changing screen still puts it away.
        /// </summary>
        public override void HideAllScreens()
        {
            foreach (ProxyScreen screen in screenRegistry.Values)
            {
                screen.HideScreen();
            }
        }

        /// <summary>
        /// Every popup shown is written to the log with its title and message.
        /// </summary>
        public override IPopupPanel ShowPopup(IPopupData data, string prefabKey, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups)
        {
            logger.Log(logTag, string.Format("Popup {0}: {1} - {2}", prefabKey, data.title, data.message));
            return base.ShowPopup(data, prefabKey, signalCallback, closeStackedPopups);
        }

        private ProxyScreen GetScreenState(string screenName)
        {
            ProxyScreen screen;
            return screenRegistry.TryGetValue(screenName, out screen) ? screen : null;
        }
    }
}
