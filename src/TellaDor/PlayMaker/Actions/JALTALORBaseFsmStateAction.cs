namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using Zenject;

    /// <summary>
    /// Base FSM State 
    /// </summary>
    public abstract class JALTALORBaseFsmStateAction : FsmStateAction
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="JALTALORBaseFsmStateAction"/> class.
        /// </summary>
        protected JALTALORBaseFsmStateAction()
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// Resolves dependencies via injection
        /// </summary>
        public abstract void ResolveDependencies();

        #endregion
    }
}
