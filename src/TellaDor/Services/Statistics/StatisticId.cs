namespace TellaDor.Services.Statistics
{
	/// <summary>
	/// Identifies one statistic of the exercise; a StatisticsFilter lists the ones a vehicle adds.
	/// (Smallest piece for the vehicle database; the statistics' own ids belong to their owner.)
	/// </summary>
	public class StatisticId
	{
	}
}
