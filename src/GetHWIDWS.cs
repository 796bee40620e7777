/*
 * Fetches this machine's hardware id as one licence-client call. The request is a fixed empty
 * element; Request ignores it and calls GetHWID. ReadResponse parses the reply into a return code
 * and pairs it with the client's hardware-id message in a WSResult.
 */
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services;

/// <summary>
/// Asks the licence client for this machine's hardware id.
/// </summary>
public class GetHWIDWS : CerberusWS
{
    public GetHWIDWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration configuration) : base (cerberus, errorresolver, configuration)
    {
    }

    protected override string WriteRequest()
    {
        // GetHWID takes no input, so this fixed text only fills the request step.
        return "<Empty/>";
    }

    protected override string Request(string request)
    {
        return cerberus.GetHWID();
    }

    protected override WSResult ReadResponse(string response)
    {
        int returnCode = cerberus.ReadGetHWIDResponse(response);
        return new WSResult(returnCode, cerberus.GetReturnMessagefromHWID(), this);
    }

    protected override int ErrorOffset()
    {
        // This offset differs from the serial number's 5700 and the check's 5800.
        return 5600;
    }
}
