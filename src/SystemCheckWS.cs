/*
 * Runs a local installation check in place of a network call. Request invokes
 * InitialChecker.CheckSimulatorInstallation on a background thread and stores the returned
 * authStruct under a lock. ReadResponse later reads that struct on the polling thread and copies
 * its result and message into a WSResult. WriteRequest and Request return the fixed text
 * "<Empty/>", so WS's empty-string checks let the flow continue. Errors are mapped through the
 * ErrorResolver given at construction, and SystemCheck10WS repeats the check with argument 10
 * instead of -1.
 */
using System;
using UnityEngine;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using SystemCheckDLL;

public class SystemCheckWS : WS
{
    protected InitialChecker systemcheck = null;
    protected IConfiguration configuration = null;

    protected ErrorResolver errorresolver = null;

    protected authStruct m_InitialChecking;

    /// <summary>
    /// base() runs first, and its call to Init happens before these fields are assigned; that
    /// causes no problem here because Init is empty.
    /// </summary>
    public SystemCheckWS(IConfiguration configuration, ErrorResolver errorresolver) : base () 
    {
        this.configuration = configuration;
        systemcheck = new InitialChecker(configuration); 
        this.errorresolver = errorresolver;
    }

    /// <summary>
    /// This constructor leaves configuration, systemcheck and errorresolver null, and the base
    /// constructor starts execution immediately.
    /// </summary>
    public SystemCheckWS(Action<WSResult> responseTarget) : base (responseTarget) {}

    protected override void Init()
    {
    }

    protected override bool IsEnabled()
    {
        return true;
    }

    public override bool IsError(int errorCode)
    {
        // Only 0 is success. Because WSResult stores absolute values, a negative check result such
        // as -2 is stored as 2 and is also an error.
        return (errorCode != 0);
    }
  
    protected void GetErrorAux(TellaDor.Exceptions.ErrorDescriptor error, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
    {
        groupErrorCode = error.GroupCode.ToString();
        errorCode = error.ErrorCode.ToString();
        errorMessage = error.ErrorMessage;
        hasToInterrupt = error.MustInterrupExecution;
    }

    protected override void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
    {
        groupErrorCode = ((int)(GroupErrorCode.WebService)).ToString();
        errorCode = internalErrorCode.ToString();

        // The descriptor supplies all four outputs through GetErrorAux, replacing the group and
        // error codes assigned just above.
        ErrorDescriptor error = errorresolver.GetErrorDescriptor((int) GroupErrorCode.WebService, internalErrorCode, internalErrorMessage);

        GetErrorAux(error, out groupErrorCode, out errorCode, out errorMessage, out hasToInterrupt);
    }

    protected override string GetFakeResponseKey()
    {
        return string.Empty;
    }

    protected override string GetFakeRequestKey()
    {
        return string.Empty;
    }

    protected override string WriteRequest()
    {
        // Must be non-empty: WS treats an empty request as error 5100 + 14 and never reaches
        // Request.
        return "<Empty/>";
    }

    protected override bool CallInThread()
    {
        return true;
    }

    protected override string Request(string request)
    {
        authStruct result = systemcheck.CheckSimulatorInstallation(-1);
		SetInitialChecking(result);
        return "<Empty/>";
    }

    protected override WSResult ReadResponse(string response)
    {
        authStruct result = GetInitialChecking();

        WSResult returnValue = new WSResult(result.result, result.message, this);

        return returnValue;
    }

    protected override string RequestSummary()
    {
        return string.Empty;
    }

    protected override string ResponseSummary()
    {
        return string.Empty;
    }

    protected override int ErrorOffset()
    {
		return 5100;
    }

	/// <summary>
	/// The background thread running Request writes this value and the polling thread running
	/// ReadResponse reads it, so both sides use the same instance lock that WS uses.
	/// </summary>
	protected void SetInitialChecking(authStruct initialChecking)
	{
		lock (this)
		{
			m_InitialChecking = initialChecking;
		}
	}

	protected authStruct GetInitialChecking()
	{
		authStruct returnValue;

		lock (this)
		{
			returnValue = m_InitialChecking;
		}

		return returnValue;
	}


}

public class SystemCheck10WS : SystemCheckWS
{
    public SystemCheck10WS(IConfiguration configuration, ErrorResolver errorresolver) : base (configuration, errorresolver) {}

    public SystemCheck10WS(Action<WSResult> responseTarget) : base (responseTarget) {}

    protected override string GetFakeResponseKey()
    {
        return string.Empty;
    }

    protected override string GetFakeRequestKey()
    {
        return string.Empty;
    }
    protected override string Request(string request)
    {
		authStruct result = systemcheck.CheckSimulatorInstallation(10);
		SetInitialChecking(result);
        return "<Empty/>";
    }
}
