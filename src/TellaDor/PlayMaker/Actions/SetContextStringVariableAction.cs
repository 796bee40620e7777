/*
 * When the state is entered, stores the FSM string's current value in the context service under
 * variableName, then finishes. GetContextStringVariableAction looks values up by name through the
 * same service.
 */
using System;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Action to set variables in context
	/// </summary>
    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Set variable to context")]
    public class SetContextStringVariableAction : ContextFsmStateAction
	{
		#region public properties
		public string variableName;
		public FsmString variableValue;	
		#endregion
		#region public methods
        public override void ExecuteContextOperation()
		{
            this.ContextService.SetVariableValue<string>(variableName, variableValue.Value);
			Finish ();
		}
		#endregion
	}
}
