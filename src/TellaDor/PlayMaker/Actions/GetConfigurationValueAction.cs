using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// On enter action that sets an application variable to the value specified in configuration file
    /// </summary>
    [ActionCategory("JALTALOR Configuration")]
    public class GetConfigurationValueAction : BaseConfigurationAction
    {
        public string configurationKey;
        public FsmString storeConfigurationValueIn;

        /// <summary>
        /// Methos called when the state gets active
        /// </summary>
        public override void OnEnter()
        {

            storeConfigurationValueIn.Value = base.Configuration.GetStrValue(configurationKey);
            base.Finish();
        }
    }
}
