/*
 * When the state is entered, copies a string variable from the context service into an FSM string,
 * then finishes.
 */
using System;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	using HutongGames.PlayMaker;

	/// <summary>
    /// Action to get variables from context
	/// </summary>
    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Get variable from context")]
    public class GetContextStringVariableAction : ContextFsmStateAction
	{	
		public string variableName;
		public FsmString variableValue;



		#region public methods
        public override void ExecuteContextOperation()
		{
            string localVariableValue = this.ContextService.GetVariableValue<string>(variableName);
            // If the lookup returns null, the configuration value under the fixed key
            // "AuthenticationType" is stored instead, whichever variableName was requested.
            if (localVariableValue == null)
            {
                localVariableValue = Configuration.GetStrValue("AuthenticationType");
            }
			variableValue.Value = localVariableValue;
            Finish();
		}
		#endregion
	}
}
