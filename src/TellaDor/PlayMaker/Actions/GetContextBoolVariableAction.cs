using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	using HutongGames.PlayMaker;

	/// <summary>
	/// action to get variables from context
	/// </summary>
	[ActionCategory("JALTALOR ContextService")]
    [Tooltip("Get variable from context")]
    public class GetContextBoolVariableAction : ContextFsmStateAction
	{	
		/// <summary>
		/// Variable key
		/// </summary>
		public string variableName;
		/// <summary>
		/// Variable value
		/// </summary>
		public FsmBool variableValue;
		#region public methods
        /// <summary>
        /// Stores whatever the context returns for the key as a bool.
        /// </summary>
        public override void ExecuteContextOperation()
		{
            bool localVariableValue = this.ContextService.GetVariableValue<bool>(variableName);
            variableValue.Value = localVariableValue;
            Finish();
		}
		#endregion
	}
}
