/*
 * Scene service that returns exercise statistics, static info for a given header, and results
 * parameters.
 */
using TellaDor.Configuration;
using UnityEngine;
using TellaDor.Services.Statistics;

namespace TellaDor.Services
{
    public interface IStatisticService : ISceneService
    {
        FreeExerciseResults GetStatistics();
        Statist GetStaticInfo(string header);
        ResultsParam GetResultsOfStatistics();

    }
}
