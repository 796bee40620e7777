/*
 * Defines three transactions built on SocratesWS. The login serializes RequestMessage to XML and
 * sends it through the injected interop service's connection manager, then turns the reply's
 * ReturnCode into a WSResult. The initial-login variant keeps the whole login flow and changes
 * only the error offset. The logout's request, call and response steps return fixed values. WS
 * adds each ErrorOffset to its own fixed codes, so a call timeout is reported as 5100 + 15 = 5115
 * for login and as 5515 for logout.
 */
using System;
using UnityEngine;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Exceptions;

public class SocratesLoginWS : SocratesWS
{
    /// <summary>
    /// Must be set before execution starts; when it is null, WriteRequest returns an empty string
    /// and WS records the empty-request code 5100 + 14 without calling Request.
    /// </summary>
    public LoginMessage RequestMessage;

    public SocratesLoginWS() : base () {}

    public SocratesLoginWS(Action<WSResult> responseTarget) : base (responseTarget) {}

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
        if (RequestMessage != null)
        {
            return XMLUtils.ConvertToString(RequestMessage);
        }
        return string.Empty;
    }

    protected override string Request(string request)
    {
        return InteropService.ConnectionManager.Call(request);
    }

    protected override WSResult ReadResponse(string response)
    {
        LoginResponse responseMessage = XMLUtils.ParseMessage<LoginResponse>(response);

        int returnCode;

        // A ReturnCode that is not an integer becomes -1, which the WSResult constructor stores as
        // its absolute value 1. For example "abc" yields 1, "-7" yields 7 and "0" stays 0.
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
        return "CACAFUTI RESPOSE";
    }

    /// <summary>
    /// Login codes are 5100 plus the WS code; for example, a NullReferenceException while reading
    /// the response becomes 5121.
    /// </summary>
    protected override int ErrorOffset()
    {
        return 5100;
    }
}

/// <summary>
/// Inherits every login step unchanged and moves only its error codes to the 5400 range, so a call
/// timeout here is 5415.
/// </summary>
public class SocratesInitialLoginWS : SocratesLoginWS
{
    public SocratesInitialLoginWS() : base () {}
    public SocratesInitialLoginWS(Action<WSResult> responseTarget) : base (responseTarget) {}
    
    protected override string GetFakeRequestKey()
    {
        return string.Empty;
    }
    
    protected override string GetFakeResponseKey()
    {
        return string.Empty;
    }

    protected override int ErrorOffset()
    {
        return 5400;
    }
}

public class SocratesLogoutWS : SocratesWS
{  
    public SocratesLogoutWS() : base () {}
    public SocratesLogoutWS(Action<WSResult> responseTarget) : base (responseTarget) {}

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
        return string.Empty;
    }

    protected override WSResult ReadResponse(string response)
    {
        int returnCode = -1;

        WSResult result = new WSResult(returnCode, this);
            
        return result;
    }

    protected override string RequestSummary()
    {
        return string.Empty;
    }

    protected override string ResponseSummary()
    {
        return "SESSION XXXX";
    }

    protected override int ErrorOffset()
    {
        return 5500;
    }
}
