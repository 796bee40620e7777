using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// A screen of the GUI manager configuration: the screen prefabs shown together under one id.
    /// Each prefab is copied and injected when the screen is shown and its copy is not alive (the
    /// GUI service destroys the copies of non-static screens when it changes screen).
    /// </summary>
    public class ProxyScreen
    {
        private readonly IGUIService guiService;
        private readonly string[] prefabNames;

        public AbstractHScreen[] screens;

        public ProxyScreen(IGUIService guiService, string[] prefabNames)
        {
            this.guiService = guiService;
            this.prefabNames = prefabNames;
            screens = new AbstractHScreen[prefabNames.Length];
        }

        public void ShowScreen(object screenData)
        {
            for (int i = 0; i < prefabNames.Length; i++)
            {
                if (screens[i] == null)
                {
                    // Copied live first, so the screen finds its descriptors when injection runs
                    // its InitializeScreen.
                    GameObject screen = Object.Instantiate(Resources.Load<GameObject>(prefabNames[i]));
                    screen.name = prefabNames[i];
                    guiService.Container.InjectGameObject(screen);
                    screens[i] = screen.GetComponent<AbstractHScreen>();
                }
                screens[i].ShowScreen(screenData);
            }
        }

        public void HideScreen()
        {
            for (int i = 0; i < screens.Length; i++)
            {
                if (screens[i] != null)
                {
                    screens[i].HideScreen();
                }
            }
        }

        /// <summary>
        /// True when any of its screens asks for the monitor background.
        /// </summary>
        public bool MustShowMonitorBackground()
        {
            for (int i = 0; i < screens.Length; i++)
            {
                if (screens[i] != null && screens[i].MustShowMonitorBackground())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The background material of the first screen that names one.
        /// </summary>
        public string GetMaterialBackgroundName()
        {
            for (int i = 0; i < screens.Length; i++)
            {
                if (screens[i] != null && !string.IsNullOrEmpty(screens[i].GetMaterialBackgroundName()))
                {
                    return screens[i].GetMaterialBackgroundName();
                }
            }
            return string.Empty;
        }

        public void ShowMessage(IHUDMessage message)
        {
            foreach (ICanShowMessages screen in MessageScreens())
            {
                screen.ShowMessage(message);
            }
        }

        public void ShowMessage(string message)
        {
            foreach (ICanShowMessages screen in MessageScreens())
            {
                screen.ShowMessage(message);
            }
        }

        public void ShowMessage()
        {
            foreach (ICanShowMessages screen in MessageScreens())
            {
                screen.ShowMessage();
            }
        }

        public void HideMessage()
        {
            foreach (ICanShowMessages screen in MessageScreens())
            {
                screen.HideMessage();
            }
        }

        private System.Collections.Generic.IEnumerable<ICanShowMessages> MessageScreens()
        {
            for (int i = 0; i < screens.Length; i++)
            {
                ICanShowMessages screen = screens[i] as ICanShowMessages;
                if (screens[i] != null && screen != null)
                {
                    yield return screen;
                }
            }
        }
    }
}
