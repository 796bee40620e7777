/*
 * Asset holding a list of statistic ids; when Unity resets the asset, Reset refills the list with
 * ReflectionUtils.GetAllPublicStaticFieldsInType.
 */
namespace TellaDor.Services.Statistics
{
    using System.Collections.Generic;

        using UnityEngine;

	public class StatisticsFilter : ScriptableObject
	{
		public List<StatisticId> IdsToAdd = new List<StatisticId>();

		void Reset()
		{
			IdsToAdd = ReflectionUtils.GetAllPublicStaticFieldsInType<StatisticId>();
		}
	}
}
