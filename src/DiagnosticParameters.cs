/// <summary>
/// Keeps one static internet-connectivity flag, false until a diagnostic response sets it through
/// SetIsInternetOK.
/// </summary>
public static class DiagnosticParameters
{
    private static bool isInternetOK = false;

    public static bool IsInternetOK()
    {
        return isInternetOK;
    }

    public static void SetIsInternetOK(bool isInternetOK)
    {
        DiagnosticParameters.isInternetOK = isInternetOK;
    }
}
