using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Factories;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.VR;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The GUI service as the start binds it (from its prefab, with the camera service, the
    /// descriptor map and the data folder's screens and popups).
    /// </summary>
    [Collection("Unity")]
    public class GuiServiceTests
    {
        private DiContainer container;
        private IGUIService gui;

        private void Bind(string guiManagerConfig, IInputService input = null)
        {
            UnityPlayer.Reset();
            Application.dataPath = DataPath();
            if (guiManagerConfig != null)
            {
                Resources.Register("GUIManagerConfig", new TextAsset(guiManagerConfig));
            }

            // The trainee product of the data folder; its values stand for the configuration's.
            ProductModelFromFile product = ProductModelFromFile.Load("ST", "ES");
            container = new DiContainer();
            container.Bind<IConfiguration>().FromInstance(Fake<IConfiguration>.With(
                ("get_ProductModel", a => product),
                ("GetStrValue", a => product.ProductParameters[(string)a[0]].value)));
            container.Bind<ILocalizationService>().FromInstance(Fake<ILocalizationService>.With(("Get", a => "<" + a[0] + ">")));
            container.Bind<IGlobalVRService>().FromInstance(Fake<IGlobalVRService>.With());
            container.Bind<IInputService>().FromInstance(input ?? Fake<IInputService>.With());
            container.Bind<INetworkService>().FromInstance(Fake<INetworkService>.With());
            BundleCheck.Bind(container);
            container.Bind<IEventHUB>().To<EventHUB>().AsSingle();
            container.Bind<IPOFactory>().To<POFactory>().AsSingle();
            container.Bind(typeof(IGlobalCameraService), typeof(IGlobalService)).To<GlobalCameraService>().AsSingle();
            DescriptorsToComponentsInstaller.Install(container);
            container.Bind(typeof(IGUIService), typeof(IGlobalService)).To<SimulatorGUIService>().FromPrefabResource("GUIService").AsSingle();
        }

        private void Start(string guiManagerConfig = null)
        {
            Bind(guiManagerConfig);
            container.Resolve<IGlobalCameraService>().GlobalInitialization();
            gui = container.Resolve<IGUIService>();
            gui.GlobalInitialization();
            Assert.True(gui.IsServiceReady);
        }

        [Fact]
        public void TheLoadingScreenShowsOnceTheGuiServiceIsReadyWhileTheGlobalServicesInitialise()
        {
            Bind(null);
            container.Bind<List<Type>>().WithId("globalInitializationOrder").FromInstance(new List<Type> { typeof(IGlobalCameraService), typeof(IGUIService) });
            container.Bind<ProductFsmFactory>().AsSingle();
            container.Bind<IErrorHandler>().FromInstance(Fake<IErrorHandler>.With());
            var orchestrator = container.Instantiate<GlobalOrchestratorFromList>();

            orchestrator.Initialize();

            Assert.True(orchestrator.AreServiceInitialized);
            var screen = (HSCR_InterludeScreen)container.Resolve<IGUIService>().CurrentScreen;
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
            Assert.Equal("<loading>", descriptor.messageLabel.text);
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
        /// closes by itself after five seconds; the monitor settings key opens the monitor settings
        /// popup, with its accept button.
        /// </summary>
        [Fact]
        public void TheNetworkErrorAndMonitorSettingsPopupsShowFromTheConfiguration()
        {
            ServiceReady inputReady = null;
            Action<InputEventData> monitorSettingsKey = null;
            Bind(null, Fake<IInputService>.With(
                ("add_OnServiceReady", a => { inputReady += (ServiceReady)a[0]; return null; }),
                ("SubscribeButtonPressed", a => { monitorSettingsKey = (int)a[1] == 209 ? (Action<InputEventData>)a[0] : monitorSettingsKey; return null; })));
            container.Resolve<IGlobalCameraService>().GlobalInitialization();
            gui = container.Resolve<IGUIService>();
            gui.GlobalInitialization();

            var block = (PopupPanel)gui.ShowConfigurationNoAvailablePopup();

            Assert.Equal("<hud_not_available_title>", block.title.text);
            Assert.Equal("<hud_not_available>", block.message.text);
            Assert.All(block.buttons, button => Assert.False(button.gameObject.activeSelf));
            UnityPlayer.Run(290);
            Assert.True(block.gameObject.activeSelf);
            UnityPlayer.Run(20);
            Assert.True(block == null);

            inputReady(null);
            monitorSettingsKey(default);

            PopupPanel settings = UnityEngine.Object.FindObjectsOfType<PopupPanel>().Single(p => p.title.text == "Monitor settings");
            Assert.True(settings.buttons[0].gameObject.activeSelf);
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

        /// <summary>
        /// An implementation of a service interface that another part of the program provides:
        /// the members given answer (a generic method's answer for one type argument as
        /// "Name<Type>"), the others return their type's default.
        /// </summary>
        public class Fake<T> : DispatchProxy
        {
            private Dictionary<string, Func<object[], object>> members;

            public static T With(params (string name, Func<object[], object> answer)[] answers)
            {
                T fake = Create<T, Fake<T>>();
                ((Fake<T>)(object)fake).members = answers.ToDictionary(m => m.name, m => m.answer);
                return fake;
            }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                Func<object[], object> answer;
                string typed = method.Name + "<" + string.Join(",", method.GetGenericArguments().Select(t => t.Name)) + ">";
                if (members.TryGetValue(typed, out answer) || members.TryGetValue(method.Name, out answer))
                {
                    return answer(args);
                }
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            }
        }
    }
}
