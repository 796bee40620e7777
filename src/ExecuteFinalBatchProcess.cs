/*
 * Starts FinalBatch.bat from the application folder as a separate process in a normal window,
 * without waiting for it to finish, and logs either the start or the exception.
 */
using UnityEngine;
using TellaDor.Log;
using System;

public class ExecuteFinalBatchProcess : MonoBehaviour
{
    static TellaDor.Log.IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();
    public static void Run()
    {
        try
        {
            System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
            
            info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            info.WorkingDirectory = FileNamesPaths.GetApplicationPath();
            // The path is built by plain concatenation, so GetApplicationPath must end with a
            // directory separator.
            info.FileName = FileNamesPaths.GetApplicationPath() + "FinalBatch.bat";
            info.Arguments = "";

            // If the start fails, the error goes to the catch below, where it is only logged.
            System.Diagnostics.Process.Start(info);

            logger.Log(">>Proceso final batch");
        }
        catch (Exception e)
        {
            logger.LogException(e);
            logger.LogError("ExecuteFinalBatchProcess", "ERROR: Proceso final batch no finalizadas no ejecutado\n");
        }
    }
}
