/*
 * Sends a session-begin transaction through the injected interop service's connection manager and
 * parses the reply as SessionBeginResponseMessage. Its ReturnCode becomes the WSResult code. It
 * names fake request and response keys, which WS looks up first in configuration and then in XML
 * files named after the key. Error codes use offset 5200.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using TellaDor.Log;
using TellaDor.Exceptions;
using TellaDor.Services;

public class SocratesSessionBeginWS : SocratesWS
{
    public SocratesSessionBeginWS() : base () {}

    public SocratesSessionBeginWS(Action<WSResult> responseTarget) : base (responseTarget) {}


    public SessionBeginRequestMessage RequestMessage { get; set; }

    protected override string GetFakeRequestKey()
    {
        return "fakeBeginRequest";
    }

    protected override string GetFakeResponseKey()
    {
        return "fakeBeginResponse";
    }

    protected override string WriteRequest()
    {
        return string.Empty;
    }

    protected override string Request(string request)
    {
        return InteropService.ConnectionManager.Call(request);
    }

    protected override WSResult ReadResponse(string response)
    {
        SessionBeginResponseMessage responseMessage = XMLUtils.ParseMessage<SessionBeginResponseMessage>(response);

        int returnCode;

        // A non-numeric ReturnCode becomes -1, which WSResult stores as 1; a numeric one such as
        // "0" passes through unchanged.
        if(!int.TryParse(responseMessage.ReturnCode, out returnCode))
        {
            returnCode = -1;
        }

        WSResult result = new WSResult(returnCode, this);

        result.SetResultMessage(AuthenticationWebServices.GetReturnMessage());

        return result;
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
        return 5200;
    }
}
