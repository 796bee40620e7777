/*
 * Declares a session-end transaction that forwards its request string to the injected interop
 * service's connection manager. ReadResponse ignores the reply text and always returns code -1,
 * stored as 1, together with the message from AuthenticationWebServices.GetReturnMessage. Error
 * codes use offset 5300, so a call timeout is 5315.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using TellaDor.Log;
using TellaDor.Exceptions;
using TellaDor.Services;

public class SocratesSessionEndWS : SocratesWS
{
    public SocratesSessionEndWS() : base () {}

    public SocratesSessionEndWS(Action<WSResult> responseTarget) : base (responseTarget) {}
    
    
    public SessionEndRequestMessage RequestMessage { get; set; }

    protected override string GetFakeRequestKey()
    {
        return string.Empty;
    }

    protected override string GetFakeResponseKey()
    {
        return string.Empty;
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
        // The response string is not parsed, so every non-empty reply produces the same result.
        int returnCode = -1;
        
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
        return 5300;
    }
}
