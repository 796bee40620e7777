/*
 * When the state is entered, creates a HUDExcerciseStatisticsScreenData ScriptableObject holding
 * the context's current exercise statistics, puts it in the ScreenDataContainer FSM variable and
 * finishes at once.
 */
using TellaDor.HUD;
using TellaDor.Services;
using System;
using Zenject;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Action  convert exercises statistics to screen data
    /// </summary>
    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Convert exercise Statistics stored in context to screendata")]
    public class ContextExercisesStatisticsToScreenData : ContextFsmStateAction
    {
        #region public properties
        /// <summary>
        /// Screen data to be filled
        /// </summary>
        public FsmObject ScreenDataContainer;
        #endregion

        public override void ExecuteContextOperation()
        {
            // CreateInstance is used because the type is a ScriptableObject, and a new instance is
            // made on every state entry.
            HUDExcerciseStatisticsScreenData screenData = ScriptableObject.CreateInstance<HUDExcerciseStatisticsScreenData>();            
            screenData.Stats = this.ContextService.CurrentExerciseStatistics;
            this.ScreenDataContainer.Value = screenData;
            Finish();
        }
    }
}
