/// <summary>
/// Holds a shared sentinel error code and one static message string that response readers clear and
/// callers read back.
/// </summary>
public class AuthenticationWebServices
{
    public const int internalErrorCode = -777;

    private static string returnMessage = string.Empty;

    public static void SetReturnMessage(string message)
    {
        returnMessage = message;
    }

    public static string GetReturnMessage()
    {
        return returnMessage;
    }
}
