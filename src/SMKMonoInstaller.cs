using TellaDor.Configuration;
using TellaDor.SimulatorModes;
using Zenject;

/// <summary>
/// Installer that can read the product configuration and the simulator mode while it binds. The
/// context injects an installer just before its InstallBindings, so the values bound by then are
/// kept in the statics, shared by every installer.
/// </summary>
public abstract class SMKMonoInstaller : MonoInstaller
{
	public static IConfiguration Configuration { get; set; }

	public static ISimulatorModes SimMode { get; set; }

	/// <summary>
	/// A value not bound in the container leaves the static as it was.
	/// </summary>
	[Inject]
	private void SetGlobals(IConfiguration configuration = null, ISimulatorModes simMode = null)
	{
		if (configuration != null)
			Configuration = configuration;
		if (simMode != null)
			SimMode = simMode;
	}
}
