/*
 * Advertising web service call for viewing notifications: it builds its request with
 * DynAdvert.WriteNotifyViewingsRequest, sends it through DynAdvert.SendMessage and wraps the
 * parsed RETURN_CODE in a WSResult with the shared return message. Both fake keys use an empty
 * configuration key, the summaries are empty, and its error offset is 5200, next to the 5100 of
 * GetAdvertisersWS.
 */
using System;
public class NotifyViewingsWS : DynAdvertWS
{
    public NotifyViewingsWS()
        : base()
    {
    }

    public NotifyViewingsWS(Action<WSResult> responseTarget) : base(responseTarget) { }

    protected override string GetFakeRequestKey()
    {
        return Configuration.GetStrValue("");
    }

    protected override string GetFakeResponseKey()
    {
        return Configuration.GetStrValue("");
    }

    protected override string WriteRequest()
    {
        return DynAdvert.WriteNotifyViewingsRequest();
    }

    protected override string Request(string request)
    {
        return DynAdvert.SendMessage(request);
    }

    protected override WSResult ReadResponse(string response)
    {
        int errorCode = DynAdvert.ReadNotifyViewingsResponse(response);

        WSResult ret = new WSResult(errorCode, this);

        ret.SetResultMessage(AuthenticationWebServices.GetReturnMessage());

        return ret;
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
