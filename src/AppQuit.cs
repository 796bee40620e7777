using System.Diagnostics;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;

/// <summary>
/// Ends the application from a menu or an FSM: it may first start another program (a helper
/// named by the configuration, or the simulator again to restart), then quits once the current
/// frame's work (the FSM event sent before) has run.
/// </summary>
public static class AppQuit
{
    private const string LOG_CAT = "AppQuit";
    private const float QUIT_DELAY = 0.1f;

    /// <summary>
    /// The application folder, ending with '/', where the helper programs are.
    /// </summary>
    public static string AppRoot()
    {
        return FileNamesPaths.GetApplicationPath();
    }

    /// <summary>
    /// Starts root + path with the argument when a path is given, then quits.
    /// </summary>
    public static void CloseApp(ICoroutineService coroutineService, string root, string path, string argument)
    {
        if (!string.IsNullOrEmpty(path))
        {
            StartProcess(root + path, argument);
        }
        coroutineService.CallDelayed(QUIT_DELAY, Application.Quit);
    }

    /// <summary>
    /// Starts the simulator's executable again from the application folder, then quits.
    /// </summary>
    public static void RestartApp(ICoroutineService coroutineService)
    {
        StartProcess(AppRoot() + Application.productName + ".exe", string.Empty);
        coroutineService.CallDelayed(QUIT_DELAY, Application.Quit);
    }

    /// <summary>
    /// A program that cannot be started is logged; the application quits all the same.
    /// </summary>
    private static void StartProcess(string fileName, string argument)
    {
        IExtendedLogger logger = LogManager.Instance.GetLogger();
        try
        {
            logger.Log(LOG_CAT, "Starting " + fileName + " " + argument);
            Process.Start(new ProcessStartInfo()
            {
                FileName = fileName,
                Arguments = argument ?? string.Empty,
                WorkingDirectory = AppRoot(),
                UseShellExecute = false
            });
        }
        catch (System.Exception exec)
        {
            logger.LogError(LOG_CAT, "Error starting " + fileName + " " + exec.Message);
        }
    }
}
