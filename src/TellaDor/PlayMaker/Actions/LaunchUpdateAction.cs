using System;
using UnityEngine;
using TellaDor.Log;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// On enter action that sets assets Updater strings in enviromente
    /// </summary>
    [ActionCategory("JALTALOR Update")]
    public class LaunchUpdateAction : FsmStateAction
    {
        protected IExtendedLogger logger = LogManager.Instance.GetLogger();

        /// <summary>
        /// Method called when the state gets active
        /// </summary>
        public override void OnEnter()
        {
            //Setting Updater environmentVariables.
            try
            {
                Environment.SetEnvironmentVariable("UserAuthorization", bool.TrueString, EnvironmentVariableTarget.User);
            }
            catch
            {
                logger.Log("Error: Environment.SetEnvironmentVariable(UserAuthorization, bool.TrueString, EnvironmentVariableTarget.User);");
            }


            //Script quit
            Application.Quit();
            Finish();
        }
    }
}
