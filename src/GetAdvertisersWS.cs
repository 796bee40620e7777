/// <summary>
/// Advertising web service call that gets its request from DynAdvert.WriteGetAdvertisersRequest and
/// sends it through DynAdvert.SendMessage. It turns the parsed return code into a WSResult that
/// carries the shared return message. Both fake keys are read with an empty configuration key, the
/// summaries are empty, and its error offset is 5100.
/// </summary>
public class GetAdvertisersWS : DynAdvertWS
{
    public GetAdvertisersWS()
        : base()
    {
    }

    public GetAdvertisersWS(System.Action<WSResult> responseTarget)
        : base(responseTarget)
    {
    }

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
        return DynAdvert.WriteGetAdvertisersRequest();
    }

    protected override string Request(string request)
    {
        return DynAdvert.SendMessage(request);
    }

    protected override WSResult ReadResponse(string response)
    {
        int errorCode = DynAdvert.ReadGetAdvertisersResponse(response);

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
        return 5100;
    }
}
