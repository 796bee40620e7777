/*
 * Builds confirm-screen data from the context when the state is entered. It creates a
 * HUDExerciseConfirmScreenData ScriptableObject, fills it with the context's current exercise
 * configuration and parameters, stores it in the FSM object variable and finishes.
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
    /// Action  convert exercises params to screen data
    /// </summary>
    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Convert exercise parameters stored in context to screendata")]
    public class ContextExercisesParamsToScreenData : ContextFsmStateAction
    {
        #region public properties
        /// <summary>
        /// Screen data to be filled
        /// </summary>
        public FsmObject ScreenDataContainer;
        #endregion

        public override void ExecuteContextOperation()
        {
            // A new instance is created on each entry and replaces whatever the variable held
            // before.
            HUDExerciseConfirmScreenData screenData = ScriptableObject.CreateInstance<HUDExerciseConfirmScreenData>();
            screenData.ExerciseConfiguration = this.ContextService.CurrentExerciseConfiguration;
            screenData.Params = this.ContextService.CurrentExerciseParameteres;            
            this.ScreenDataContainer.Value = screenData;
            Finish();
        }
    }
}
