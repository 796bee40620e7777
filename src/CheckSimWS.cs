/*
 * Runs the licence check as one licence-client call. WriteRequest has the client build the request
 * text, and Request sends that text through CheckSim. ReadResponse parses the reply into a return
 * code, then pairs it with the client's check message in a WSResult that refers back to this call.
 */
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services;

/// <summary>
/// Checks this simulator's licence through the licence client.
/// </summary>
public class CheckSimWS : CerberusWS
{
    public CheckSimWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration configuration) : base (cerberus, errorresolver, configuration)
    {
    }

    protected override string WriteRequest()
    {
        return cerberus.WriteCheckSimRequest();
    }

    protected override string Request(string request)
    {
        return cerberus.CheckSim(request);
    }

    protected override WSResult ReadResponse(string response)
    {
        int returnCode = cerberus.ReadCheckSimResponse(response);
        // The message is fetched only after ReadCheckSimResponse has parsed the reply, so the two
        // client calls keep that order.
        return new WSResult(returnCode, cerberus.GetReturnMessagefromCHECKSIM(), this);
    }

    protected override int ErrorOffset()
    {
        // Each licence call uses its own offset: 5600 for the hardware id, 5700 for the serial
        // number and 5800 here.
        return 5800;
    }
}
