using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Restart Application action
    /// </summary>
    [ActionCategory("Restart")]
    [Tooltip("Restart Simulation")]
    public class RestartSimAction : FsmStateAction
    {
        [Inject]
        private ICoroutineService coroutineService;
        #region public methods
        /// <summary>
        /// this method is called when the state gets active
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            AppQuit.RestartApp(this.coroutineService);
            Finish();
        }
        #endregion
    }
}
