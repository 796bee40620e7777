/*
 * Launches two external helpers from the installed build without waiting for them: an executable
 * in the Managed data folder and a hidden batch file, both run with the application folder as
 * working directory. Both methods are static. Both return at once in the Unity editor, and both
 * log any launch exception instead of rethrowing it.
 */
using UnityEngine;

using System.Diagnostics;
using TellaDor.Log;

public class SMKsessionBatch
{
    private const string LOG_CAT = "SMKsessionBatch";
    
    //--------------------------------------------------------------
    public SMKsessionBatch()
	{
	}
	//--------------------------------------------------------------
	//	Runs SMKsessionBatch.exe from the Managed data folder, using the application folder as working directory
	//--------------------------------------------------------------
	public static void RunSessionBatch()
	{
        // Returning here keeps the editor from starting the helper; only built players launch it.
        if (Application.isEditor) return;
		IExtendedLogger logger = LogManager.Instance.GetLogger();
		try
		{//SMKsessionBatch
			//the path where the process is executed
			Process process = new Process();
			process.StartInfo.WorkingDirectory = FileNamesPaths.GetApplicationPath(); 
            logger.Log(LOG_CAT, "Run batch WorkingDirectory " + process.StartInfo.WorkingDirectory);
            process.StartInfo.FileName = Application.dataPath + @"/Managed/SMKsessionBatch.exe";
			// With UseShellExecute false, FileName is started directly as an executable, and
			// CreateNoWindow then stops a console window from opening.
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.CreateNoWindow = true;
			process.EnableRaisingEvents = false;
			// Start does not wait for the helper to exit, and the Process object is dropped, so
			// the helper's result is not read here.
			process.Start();
			
		}catch (System.Exception exec)
		{
			logger.LogError(LOG_CAT, "Error running SMKSessionBatch " + exec.Message);
		}
	}
    //--------------------------------------------------------------
    //	Runs FinalBatch.bat hidden, using the application folder as working directory
    //--------------------------------------------------------------
    public static void RunFinalBatch()
    {
        if (Application.isEditor) return;
        IExtendedLogger logger = LogManager.Instance.GetLogger();
        try
        {//SMKfinalBatch
            Process.Start(new ProcessStartInfo()
            {
                WindowStyle = ProcessWindowStyle.Hidden,
                WorkingDirectory = FileNamesPaths.GetApplicationPath().Replace("//", "/").Replace("/", @"\"),
                Arguments = string.Empty,
                FileName = "FinalBatch.bat"
            });
        }
        catch (System.Exception exec)
        {
            logger.LogError(LOG_CAT, "Error running FinalBatch " + exec.Message);
        }
    }
}
