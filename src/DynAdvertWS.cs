/// <summary>
/// Base for the advertising web service calls: runs only when the enable level is 3 or higher, runs
/// the call in a thread, treats codes that DynAdvert.isOK rejects as errors, and reports every
/// error with empty group, code and message and no interruption.
/// </summary>
public abstract class DynAdvertWS : WS
{
    public DynAdvertWS()
        : base()
    {
    }

    public DynAdvertWS(System.Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }

    protected override void Init()
    {
    }

    protected override bool IsEnabled()
    {
        if (this.GetEnableWebServicesLevel() < 3)
            return false;

        return true;
    }

    public override bool IsError(int errorCode)
    {
        return !DynAdvert.isOK(errorCode);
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
