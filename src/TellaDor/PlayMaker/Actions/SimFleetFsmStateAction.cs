/*
 * Base for SimFleet actions: entering the state calls the subclass's ExecuteSimFleetOperation,
 * which can use the injected SimFleet service and a shared logger. Subclasses decide when to
 * finish or raise events.
 */
using HutongGames.PlayMaker;

using Zenject;
using TellaDor.Services;
using TellaDor.Log;


namespace TellaDor.PlayMaker.Actions
{
    public abstract class SimFleetFsmStateAction : FsmStateAction
    {

        [Inject]
        protected ISimFleetService simFleetService;

        protected WSResult result;

        public abstract void ExecuteSimFleetOperation();

        /// <summary>
        /// Taken from the LogManager singleton when the action is constructed, before injection
        /// runs.
        /// </summary>
        protected IExtendedLogger logger = Singleton<LogManager>.Instance.GetLogger();

        private readonly string logTag = typeof(SimFleetFsmStateAction).ToString();

        public override void OnEnter()
        {
            base.OnEnter();
            ExecuteSimFleetOperation();
        }



    }
}
