using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services;

/// <summary>
/// Base of the calls to the licence client (hardware id, serial number, check-sim). Sent inline on
/// the first poll; no canned request or response can stand in for the licence, and any code but 0
/// is an error.
/// </summary>
public abstract class CerberusWS : WS
{
    protected ICerberus cerberus = null;

    protected ErrorResolver errorresolver = null;

    protected CerberusWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration configuration) : base ()
    {
        this.cerberus = cerberus;
        this.errorresolver = errorresolver;
        Configuration = configuration;
    }

    protected override void Init()
    {
    }

    protected override bool IsEnabled()
    {
        return true;
    }

    public override bool IsError(int errorCode)
    {
        return !cerberus.isOK(errorCode);
    }

    /// <summary>
    /// The descriptor of the code in the web-service group gives the error's values.
    /// </summary>
    protected override void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode, out string errorCode, out string errorMessage, out bool hasToInterrupt)
    {
        ErrorDescriptor error = errorresolver.GetErrorDescriptor((int)GroupErrorCode.WebService, internalErrorCode, internalErrorMessage);
        groupErrorCode = error.GroupCode.ToString();
        errorCode = error.ErrorCode;
        errorMessage = error.ErrorMessage;
        hasToInterrupt = error.MustInterrupExecution;
    }

    protected override string GetFakeResponseKey()
    {
        return string.Empty;
    }

    protected override string GetFakeRequestKey()
    {
        return string.Empty;
    }

    protected override bool CallInThread()
    {
        return false;
    }

    protected override string RequestSummary()
    {
        return string.Empty;
    }

    protected override string ResponseSummary()
    {
        return string.Empty;
    }
}
