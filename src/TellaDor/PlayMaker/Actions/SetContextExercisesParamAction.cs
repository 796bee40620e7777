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
        /// The exercise the login handed on (its free practice's) becomes the context's current
        /// exercise, which the simulation scene's exercise plugin reads.
        /// </summary>
        public override void ExecuteContextOperation()
        {
            this.ContextService.CurrentExerciseConfiguration = ((FreePracticeScreenData)ExerciseParameterToStoreIn.Value).ExerciseConfiguration;
            Finish();
        }

        #endregion
    }
}
