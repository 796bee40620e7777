using TellaDor.Services;
using System;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Action that set parameters for Exercises
    /// </summary>
    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Set exercise parameters in context")]
    public class SetContextExercisesParamAction : ContextFsmStateAction
    {
        #region public properties
        public FsmObject ExerciseParameterToStoreIn;
        #endregion

        #region Protected memmbers
        /// <summary>
        /// Always writes under the key "Exercise_Configuration"; a value that is not an
        /// IExerciseConfiguration is stored as null.
        /// </summary>
        public override void ExecuteContextOperation()
        {
            this.ContextService.SetVariableValue<IExerciseConfiguration>("Exercise_Configuration", ExerciseParameterToStoreIn.Value as IExerciseConfiguration);
            Finish();
        }

        #endregion
    }
}
