/*
 * Declares a transaction on SocratesWS whose request, call and response steps return fixed values.
 * ReadResponse always builds a WSResult with code -1, stored as 1, and attaches the message from
 * AuthenticationWebServices.GetReturnMessage. Its error offset is 5400, the same offset that
 * SocratesInitialLoginWS uses.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using TellaDor.Log;

public class SocratesSaveStudentPictureWS : SocratesWS
{
    public SocratesSaveStudentPictureWS() : base () {}

    public SocratesSaveStudentPictureWS(Action<WSResult> responseTarget) : base (responseTarget) {}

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
        // WSResult stores this as 1, and whether 1 counts as an error is decided by this
        // instance's IsError.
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
        return 5400;
    }
}
