using TellaDor.Configuration;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Base action for actions that read the configuration
    /// </summary>
    public abstract class BaseConfigurationAction : FsmStateAction
    {
        /// <summary>
        /// Application configuration
        /// </summary>
        [Inject]
        protected IConfiguration Configuration { get; set; }
    }
}
