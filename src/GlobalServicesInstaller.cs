using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Factories;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Audio;
using TellaDor.Services.RemoteFile;
using TellaDor.Services.Replay;
using TellaDor.Services.VR;
using TellaDor.SimulatorModes;
using TellaDor.ZMS;
using Zenject;

/// <summary>
/// Binds the start's services: the configuration of the product, the simulator mode, the error
/// handling, the FSM factory, the global orchestrator with the order in which it initialises the
/// global services, the global services themselves and the controls (the cabin's, on-screen and relayed sources into
/// the input, filtered at the PI set-up, the input maps, the force feedback and the platform under the output).
/// </summary>
public class GlobalServicesInstaller : MonoInstaller
{
	/// <summary>
	/// Product to run; empty runs the one the configuration data base names.
	/// </summary>
	public string productKey;

	/// <summary>
	/// Each service starts once the ones it needs are ready: the VR platform before the cameras
	/// and screens that ask it; the context before what reads the session (errors, fleet);
	/// localisation before the texts shown; the coroutines before the remote replay files copied
	/// with them; the scenery, which needs none of them (its scenes come from the bundles once
	/// they are loaded), and the telemetry that the scenes' telemetry reports to; the cameras before the GUI lays out its monitors; the
	/// GUI before the input it subscribes to once that is ready; the output (the platform started
	/// with the coroutines, the force feedback on the cabin's box) after the cabin's input; the
	/// message service before the network, whose start it listens to; the vehicle catalogue (bound by
	/// VehicleDatabaseInstaller); the interop service the product file binds (training server
	/// sign-in and sessions); the fleet service (licence client), for the licence checks that
	/// follow; the bundles last: their pieces, sounds, sceneries and atlases are asked for once a
	/// scene loads, and their networked prefabs register with the network service.
	/// </summary>
	private static readonly List<Type> GlobalInitializationOrder = new List<Type>
	{
		typeof(IGlobalVRService),
		typeof(IContextService),
		typeof(ILocalizationService),
		typeof(ICoroutineService),
		typeof(IRemoteFileService),
		typeof(ISceneryService),
		typeof(IGlobalTelemetryService),
		typeof(IGlobalAudioService),
		typeof(IGlobalCameraService),
		typeof(IGUIService),
		typeof(IInputService),
		typeof(IOutputService),
		typeof(INetworkMessageService),
		typeof(INetworkService),
		typeof(IVehicleDatabaseService),
		typeof(IInteropService),
		typeof(ISimFleetService),
		typeof(IBundleService)
	};

	private const string GUI_SERVICE_PREFAB = "GUIService";

	private const string BUNDLE_SERVICE_PREFAB = "BundleService";

	private const string PRODUCT_FILE = "/configuration/products/product_config_{0}.xml";

	public override void InstallBindings()
	{
		IConfiguration configuration = new ConfigurationFromFile(productKey);
		Container.Bind<IConfiguration>().FromInstance(configuration);
		Container.Bind<IStudent>().FromInstance(configuration.ProductModel.StudentProfileType);
		Container.Bind<IInstructor>().FromInstance(configuration.ProductModel.InstructorProfileType);
		Container.Bind<string>().WithId("InputPlayerName").FromInstance(configuration.ProductModel.InputPlayerName);
		// One mode for the application: the FSM actions set it, the scenes' installers read it.
		Container.Bind<ISimulatorModes>().To<SimulatorModes>().AsSingle();

		Container.Bind<ErrorResolver>().AsSingle();
		Container.Bind<IErrorHandler>().To<ErrorHandler>().AsSingle();
		Container.Bind<ProductFsmFactory>().AsSingle();
		Container.Bind<GlobalOrchestratorFromList>().AsSingle();
		Container.Bind<List<Type>>().WithId("globalInitializationOrder").FromInstance(new List<Type>(GlobalInitializationOrder));

		Container.DeclareSignal<ErrorGUIControlSignal>();
		Container.DeclareSignal<ExitGUIControlSignal>();
		Container.Bind<ReplayFileManager>().AsSingle();
		Container.Bind<ReplayRegisteredAssetsManager>().AsSingle();
		Container.Bind<RemoteFileManager>().AsSingle();

		Container.Bind<IEventHUB>().To<EventHUB>().AsSingle();
		Container.Bind<IPOFactory>().To<POFactory>().AsSingle();
		DescriptorsToComponentsInstaller.Install(Container);

		Container.Bind(typeof(IGlobalVRService), typeof(IGlobalService)).To<GlobalVRService>().AsSingle();
		Container.Bind(typeof(IContextService), typeof(IGlobalService)).To<ContextService>().AsSingle();
		Container.Bind(typeof(ILocalizationService), typeof(IGlobalService)).To<LocalizationService>().AsSingle();
		Container.Bind(typeof(ICoroutineService), typeof(IGlobalService)).To<CoroutineService>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind(typeof(IRemoteFileService), typeof(IGlobalService)).To<RemoteFileService>().AsSingle();
		Container.Bind(typeof(ISceneryService), typeof(IGlobalService)).To<SceneryService>().AsSingle();
		Container.Bind(typeof(IGlobalTelemetryService), typeof(IGlobalService)).To<GlobalTelemetryService>().AsSingle();
		Container.Bind(typeof(IGlobalAudioService), typeof(IGlobalService)).To<GlobalAudioService>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind(typeof(IGlobalCameraService), typeof(IGlobalService)).To<GlobalCameraService>().AsSingle();
		Container.Bind(typeof(IGUIService), typeof(IGlobalService)).To<SimulatorGUIService>().FromPrefabResource(GUI_SERVICE_PREFAB).AsSingle();
		// The input service is Rewired's. The trainee's cabin holds its switches (key, lights,
		// handbrake, belt) where they are put and reads them as they are; the PI set-up (the
		// instructor's station, whose screens the keyboard and mouse drive) has keys and buttons
		// that spring back, so its input is behind the filters, each decorating the next: PIFilter
		// over InvertFilter over FlankFilter (whose latches read the live presses) over RewiredInputSystem.
		if (configuration.ProductModel.IsPI)
		{
			Container.Bind(typeof(IInputService), typeof(IGlobalService)).To<PIFilter>().AsSingle();
			Container.Bind<IInputService>().To<InvertFilter>().AsSingle().WhenInjectedInto<PIFilter>();
			Container.Bind<IInputService>().To<FlankFilter>().AsSingle().WhenInjectedInto<InvertFilter>();
			Container.Bind<IInputService>().To<RewiredInputSystem>().FromNewComponentOnNewGameObject().AsSingle().WhenInjectedInto<FlankFilter>();
			Container.Bind(typeof(ITickable), typeof(IInitializable), typeof(IDisposable)).To(typeof(FlankFilter), typeof(InvertFilter), typeof(PIFilter)).AsSingle();
		}
		else
		{
			Container.Bind(typeof(IInputService), typeof(IGlobalService)).To<RewiredInputSystem>().FromNewComponentOnNewGameObject().AsSingle();
		}
		Container.Bind(typeof(IInitializable), typeof(IDisposable)).To(configuration.ProductModel.BabelController).AsSingle();
		Container.Bind(typeof(IInitializable), typeof(IDisposable)).To<OnGUIControllerForRewired>().AsSingle();
		Container.Bind(typeof(IInitializable), typeof(IDisposable)).To<NetControllerForRewired>().AsSingle();
		Container.Bind(typeof(IInputMapService), typeof(IInitializable)).To<InputMapSystem>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind<IPlatformService>().To(configuration.ProductModel.PlatformController).AsSingle();
		Container.Bind<IForceFeedbackService>().To<ForceFeedbackService>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind(typeof(IOutputService), typeof(IGlobalService), typeof(IDisposable)).To<OutputService>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind(typeof(INetworkService), typeof(IGlobalService)).To<NetworkService>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind(typeof(INetworkMessageService), typeof(IGlobalService)).To<NetworkMessageService>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind(typeof(ISimFleetService), typeof(IGlobalService)).To<SimFleetService>().AsSingle();
		// The prefab holds the service and its BundleManager child, which the service looks up.
		Container.Bind(typeof(IBundleService), typeof(IGlobalService)).To<BundleFromAssetBundleService>().FromComponentInNewPrefabResource(BUNDLE_SERVICE_PREFAB).AsSingle();

		// The product file's own bindings: the implementations the product takes (its interop
		// service among them).
		ProductConfiguration product = ProductConfiguration.Load(UnityEngine.Application.dataPath + string.Format(PRODUCT_FILE, configuration.ProductModel.ProductKey));
		foreach (IBindingDefinition binding in product.bindings ?? new ToSingleBindingDefinition[0])
		{
			binding.Bind(Container);
		}
	}
}
