/// <summary>
/// String keys naming the infraction, praxis-error and statistics result parameters.
/// </summary>
public sealed class ResultParamKeys
{
    public const string PARAM_INFRACTIONS = "RESULTS_INFRACTIONS";
	public const string PARAM_PRAXIS_ERROR = "RESULTS_PRAXIS_ERROR";
	public const string PARAM_STATISTICS = "RESULTS_STATISTICS";
 }
