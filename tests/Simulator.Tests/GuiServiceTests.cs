using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Simulator.Tests
{
    /// <summary>
    /// The GUI service as the start binds it (from its prefab, with the camera service, the
    /// descriptor map and the data folder's screens and popups), started with the global services
    /// before it in their order.
    /// </summary>
    [Collection("Unity")]
    public class GuiServiceTests
    {
        private IGUIService gui;

        private void Start()
        {
            gui = ProjectServices.StartUpTo(typeof(IGUIService)).Resolve<IGUIService>();
        }

        [Fact]
        public void TheLoadingScreenShowsOnceTheGuiServiceIsReadyWhileTheGlobalServicesInitialise()
        {
            object shown = null;
            BootTests.Boot(c => c.Resolve<IInputService>().OnServiceReady += s => shown = c.Resolve<IGUIService>().CurrentScreen);

            var screen = (HSCR_InterludeScreen)shown;
            Assert.NotNull(screen.GetComponentInChildren<HCOM_Interlude>());
        }

        [Fact]
        public void AScreenBuiltFromItsDescriptorsGetsItsHandlersShowsAndHides()
        {
            Start();

            gui.ChangeScreen("LoadingSimulatorScreen", ScriptableObject.CreateInstance<GlobalOrchestratorScreenData>());
            gui.ShowMessage(new InterludeMessageData("loading"));

            var screen = (HSCR_InterludeScreen)gui.CurrentScreen;
            HDES_Interlude descriptor = screen.GetComponentInChildren<HDES_Interlude>();
            HCOM_Interlude handler = descriptor.GetComponent<HCOM_Interlude>();
            Assert.NotNull(handler);
            Assert.Same(descriptor, handler.InterludeDescriptor);
            Assert.Same(gui.GetMonitors[0].transform, screen.transform.parent);
            Assert.Equal("loading", descriptor.messageLabel.text);
            Assert.True(descriptor.gameObject.activeInHierarchy);

            gui.HideAllScreens();

            Assert.False(descriptor.gameObject.activeInHierarchy);
        }

        [Fact]
        public void ChangingScreenHidesAndPutsAwayThePreviousScreen()
        {
            Start();
            gui.ChangeScreen("SplashScreen");
            var first = (AbstractHScreen)gui.CurrentScreen;
            Assert.IsType<HSCR_BlackEmptyScreen>(first);

            gui.ChangeScreen("LoadingSimulatorScreen");
            var second = (AbstractHScreen)gui.CurrentScreen;

            Assert.NotSame(first, second);
            Assert.False(first.gameObject.activeSelf);
            Assert.True(second.GetComponentInChildren<HDES_Interlude>().gameObject.activeInHierarchy);
            UnityPlayer.Frame();
            Assert.True(first == null);
        }

        /// <summary>
        /// The main menu selects its login button; the configuration entry shows only when the
        /// product has configuration parameters (the data's products have none), the updater's
        /// button only when an update is found.
        /// </summary>
        [Fact]
        public void TheMainMenuSelectsLoginAndHidesTheEntriesItHasNoUseFor()
        {
            Start();

            gui.ChangeScreen("MainMenuScreen");

            HDES_MainMenu menu = ((Component)gui.CurrentScreen).GetComponentInChildren<HDES_MainMenu>();
            Assert.NotNull(menu.GetComponent<HCOM_MainMenu>());
            Assert.Same(menu.loginButton.gameObject, EventSystem.current.currentSelectedGameObject);
            Assert.False(menu.configurationButton.gameObject.activeSelf);
            Assert.False(menu.updateButton.gameObject.activeSelf);
        }

        /// <summary>
        /// A network error's popup (the small block popup) shows its text without buttons and
        /// closes by itself after five seconds, the screen below taking its selection again; the monitor settings key opens the monitor settings
        /// popup, with its accept button.
        /// </summary>
        [Fact]
        public void TheNetworkErrorAndMonitorSettingsPopupsShowFromTheConfiguration()
        {
            gui = ProjectServices.StartUpTo(typeof(IInputService)).Resolve<IGUIService>();
            gui.ChangeScreen("MainMenuScreen");

            var block = (PopupPanel)gui.ShowConfigurationNoAvailablePopup();

            Assert.Equal("No disponible", block.title.text);
            Assert.Equal("Esta pantalla no está disponible", block.message.text);
            Assert.All(block.buttons, button => Assert.False(button.gameObject.activeSelf));
            UnityPlayer.Run(290);
            Assert.True(block.gameObject.activeSelf);
            UnityPlayer.Run(20);
            Assert.True(block == null);
            Assert.Equal("Login", EventSystem.current.currentSelectedGameObject.name);

            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Debug_MonitorSettings), true);
            UnityPlayer.Frame();

            PopupPanel settings = UnityEngine.Object.FindObjectsOfType<PopupPanel>().Single(p => p.title.text == "Monitor settings");
            Assert.True(settings.buttons[0].gameObject.activeSelf);
        }

        /// <summary>
        /// On the instructor station's four monitors the monitor settings key opens its popup on
        /// the main monitor.
        /// </summary>
        [Fact]
        public void TheMonitorSettingsPopupShowsOnTheMainMonitorOfTheInstructorsFourMonitors()
        {
            gui = ProjectServices.StartUpTo(typeof(IInputService), "STPI").Resolve<IGUIService>();
            Assert.Equal(4, gui.GetMonitors.Count);

            OnGUIControllerForRewired.Instance.SetAction(VehicleSystemsTests.Action(RewiredActions.Debug_MonitorSettings), true);
            UnityPlayer.Frame();

            PopupPanel settings = UnityEngine.Object.FindObjectsOfType<PopupPanel>().Single(p => p.title.text == "Monitor settings");
            Assert.Same(gui.GetMonitors[0].transform, settings.transform.parent);
        }

        [Fact]
        public void TheMainMenuPollsTheUpdaterWithoutErrorsWhereNoRestartWasAsked()
        {
            Start();
            var errors = new List<string>();
            Application.logMessageReceived += (message, stack, type) => { if (type != LogType.Log) errors.Add(message); };

            gui.ChangeScreen("MainMenuScreen");
            UnityPlayer.Frame();

            Assert.NotNull(((Component)gui.CurrentScreen).GetComponentInChildren<HCOM_MainMenu>());
            Assert.Empty(errors);
        }

        internal static string DataPath()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Simulator.sln")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "data");
        }
    }
}
