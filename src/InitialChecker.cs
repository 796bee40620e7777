/*
 * Wraps a SystemCheck object to authorize either the launcher tool or the configured simulator
 * product, with an optional memory size. The constructor creates the SystemCheck and turns any
 * failure into a logged SMKException(7,1). CheckSimulatorInstallation does the same with (7,2).
 * Check catches every exception raised inside its try and returns it as an authStruct with result
 * 1.
 */
using UnityEngine;
using SystemCheckDLL;
using TellaDor;
using TellaDor.Log;
using TellaDor.Exceptions;
using TellaDor.Configuration;

public class InitialChecker
{
    private SystemCheck systemCheck;

    protected TellaDor.Log.IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();

    private readonly string logTag = typeof(InitialChecker).ToString();

    private IConfiguration configuration;

    public InitialChecker(IConfiguration configuration)
    {
        this.configuration = configuration;

        try
        {
            systemCheck = new SystemCheck();
        }
        catch (System.Exception e)
        {
            string error = "InitialChecker: systemCheck creation failed.";
            // The failure is logged with its stack and then rethrown as SMKException(7,1) with the
            // inner exception text appended, so no instance exists if SystemCheck cannot be built.
            this.logger.LogException(new SMKException(7, 1, error + "\n" + e.ToString()));
            logger.LogError(logTag, error);
            throw new SMKException(7, 1, error + "\n" + e.ToString());
        }
    }
    /// <summary>
    /// A memorySize of -1 means that no size is given.
    /// </summary>
    public authStruct CheckLauncherInstallation(int memorySize = -1)
    {
        return Check((int)ProductModel.Simulators.LAUNCHER_TOOL, memorySize);
    }
    public authStruct CheckSimulatorInstallation(int memorySize = -1)
    {
        try
        {
            // Errors from reading ProductModel, such as a null configuration, are raised outside
            // Check and become SMKException(7,2) here.
            return Check(this.configuration.ProductModel.ProductId, memorySize);
        }
        catch (System.Exception e)
        {
            string error = "InitialChecker: systemCheck check installation failed.";
            this.logger.LogException(new SMKException(7, 2, error + "\n" + e.ToString()));
            logger.LogError(logTag, error);
            throw new SMKException(7, 2, error + "\n" + e.ToString());
        }
    }

    private authStruct Check(int model, int memorySize = -1)
    {
        authStruct ret = new authStruct() { result = 0, message = "OK" };
        try
        {
            // Both branches pass the same arguments to Authorize, since -1 is passed either way;
            // only the log text differs.
            if (memorySize == -1)
            {
                logger.Log(this.logTag, "InitialChecker.Check(model:" + model + ", memorySize:" + memorySize + ")>> Calling SystemCheck.Authorize(model:" + model + ")");
                ret = systemCheck.Authorize(model, -1);
            }
            else
            {
                logger.Log(this.logTag, "InitialChecker.Check(model:" + model + ", memorySize:" + memorySize + ")>> Calling SystemCheck.Authorize(model:" + model + ", memorySize:" + memorySize + ")");
                ret = systemCheck.Authorize(model, memorySize);
            }
        }
        catch (System.Exception e)
        {
            // Result 1 marks a SystemCheck failure; the message joins the exception text, its
            // message and its stack trace.
            ret.result = 1; ret.message = "SystemCheck Exception (" + e.ToString() + "):" + e.Message + "(" + e.StackTrace + ")";
        }
        return ret;
    }
}
