/*
 * Base for SOCRATES web service calls: it is enabled when the web services level is 2 or more,
 * runs in a thread, treats any nonzero code as an error, and fills every error output with empty
 * strings and no interruption.
 */
using System;


public abstract class SocratesWS : WS
{
    public SocratesWS()
        : base()
    {
    }

    public SocratesWS(Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }

    protected override void Init()
    {

    }

    protected override bool IsEnabled()
    {
        if (GetEnableWebServicesLevel() < 2)
            return false;

        return true;
    }

    public override bool IsError(int errorCode)
    {
        // Every nonzero code counts as an error here; 0 is success.
        return errorCode != 0;
    }

    protected override void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
    {
        groupErrorCode = string.Empty;
        errorCode = string.Empty;
        errorMessage = string.Empty;
        hasToInterrupt = false;
    }


    protected override bool CallInThread()
    {
        return true;
    }
}
