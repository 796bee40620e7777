/*
 * Fetches the licence serial number as one licence-client call. The request is a fixed empty
 * element that Request doesn't use; it calls GetSerial instead. ReadResponse parses the reply into
 * a return code and pairs it with the client's serial-number message in a WSResult.
 */
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services;

/// <summary>
/// Asks the licence client for the licence's serial number.
/// </summary>
public class GetSerialNumberWS : CerberusWS
{
    public GetSerialNumberWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration configuration) : base (cerberus, errorresolver, configuration)
    {
    }

    protected override string WriteRequest()
    {
        return "<Empty/>";
    }

    protected override string Request(string request)
    {
        // The request string is ignored, because GetSerial takes no argument.
        return cerberus.GetSerial();
    }

    protected override WSResult ReadResponse(string response)
    {
        int returnCode = cerberus.ReadGetSerialNumberResponse(response);
        return new WSResult(returnCode, cerberus.GetReturnMessagefromSerialNumber(), this);
    }

    protected override int ErrorOffset()
    {
        // Like the 5600 and 5800 used by the other licence calls, this offset is specific to this
        // call.
        return 5700;
    }
}
