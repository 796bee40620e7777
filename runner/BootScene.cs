using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

/// <summary>
/// The boot scene as the player builds it, and the project context it brings up: the project
/// context's prefab (resource "ProjectContext") with the global services' installer and the vehicle
/// catalogue's (its service from the VehicleDatabase prefab), so the global services outlive the
/// boot scene; the scene's own context (no installers), the input manager's data (InputManagerData:
/// the action table, the products' input player, the cabin's controller and its map), and the start
/// behaviour, ProductConfigurator, the performance debugger's manager and the on-screen controls' panel. Also where the
/// data folder is and whether the boot flow ended.
/// </summary>
public static class BootScene
{
    public const string Name = "Boot";

    /// <summary>Definition of the simulator FSM and its states where the flow ends (the error shown).</summary>
    private const string SimulatorFsmDefinition = "fsm/Simulator.xml";
    private static readonly string[] EndStates = { "Error", "End" };

    /// <summary>Registers the project context's prefab and the scene; productKey null or empty runs the
    /// product the configuration names.</summary>
    public static void Register(string productKey)
    {
        RegisterProjectContext(productKey);
        SceneManager.RegisterScene(Name, () =>
        {
            // The input manager keeps its data when the boot scene loads again (a simulation's end).
            if (Rewired.ReInput.players.GetPlayer(InputManagerData.PlayerName) == null)
            {
                InputManagerData.SetUp();
            }

            new GameObject("SceneContext").AddComponent<SceneContext>();
            new GameObject("Boot").AddComponent<ProductConfigurator>();
            // The performance debugger, hidden until its button (it outlives the scene, and keeps one manager when the scene loads again).
            var debugger = new GameObject("PerformanceDebugger").AddComponent<FENVENIA.PerformanceDebugger.Windows.PerformanceDebuggerManager>();
            debugger.vrpd = new GameObject("VRPanel");
            debugger.vrpd.transform.SetParent(debugger.transform, false);
            // The on-screen controls' panel, hidden until its button (it outlives the scene, and keeps one panel when the scene loads again).
            new GameObject("InputDebug").AddComponent<InputRuntimeDebug>();
        });
    }

    /// <summary>The prefab the project context is made from when the boot scene's context first asks for it.</summary>
    private static void RegisterProjectContext(string productKey)
    {
        var contextObject = new GameObject(ProjectContext.ProjectContextResourcePath);
        Resources.Register(ProjectContext.ProjectContextResourcePath, contextObject);
        var context = contextObject.AddComponent<ProjectContext>();
        var installer = contextObject.AddComponent<GlobalServicesInstaller>();
        installer.productKey = productKey;
        var databaseInstaller = contextObject.AddComponent<VehicleDatabaseInstaller>();
        databaseInstaller.settings = new VehicleDatabaseInstaller.Settings
        {
            databaseService = Resources.Load<GameObject>("VehicleDatabase").GetComponent<VehicleDatabaseService>()
        };
        context.Installers = new MonoInstaller[] { installer, databaseInstaller };
    }

    /// <summary>The simulator FSM once created, else null.</summary>
    public static PlayMakerFSM SimulatorFsm
    {
        get { return Object.FindObjectsOfType<PlayMakerFSM>().FirstOrDefault(f => f.fsmDefinition == SimulatorFsmDefinition); }
    }

    /// <summary>True once the simulator FSM shows the error (or has ended after it).</summary>
    public static bool FlowEnded
    {
        get
        {
            PlayMakerFSM fsm = SimulatorFsm;
            return fsm != null && EndStates.Contains(fsm.ActiveStateName);
        }
    }

    /// <summary>The data folder: the first "data" folder with a configuration, looking up from the
    /// current directory, then from the executable's.</summary>
    public static string FindDataPath()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), System.AppContext.BaseDirectory })
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string data = Path.Combine(dir.FullName, "data");
                if (Directory.Exists(Path.Combine(data, "configuration")))
                {
                    return data;
                }
            }
        }
        throw new DirectoryNotFoundException("No data folder (with data/configuration) above " + Directory.GetCurrentDirectory());
    }
}
