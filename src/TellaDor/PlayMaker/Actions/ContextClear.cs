/*
 * Empties the context service with its Clear method when the state is entered, then finishes at
 * once so the state does not wait on this action.
 */
using System;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Action clear neccesary data in context
    /// </summary>
    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Clear all data from context")]
    public class ContextClear : ContextFsmStateAction
    {
        public override void ExecuteContextOperation()
        {
            this.ContextService.Clear();
            Finish();
        }
    }
}
