/*
 * Runs a SystemCheckWS check inside OnEnter and branches the FSM on its return code. On success,
 * or on code 1, it sends eventContinue and finishes. On higher codes it stores a PopUpData with
 * the result message for the popup, sends eventError and stays unfinished. Configuration arrives
 * through PostInject and the ErrorResolver through field injection, and both are passed to the
 * check.
 */
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.HUD;
using TellaDor.Log;
using Zenject;



namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;

    /// <summary>
    /// On enter action that checks the configuration compatibility of jaltalor components
    /// </summary>
    [ActionCategory("JALTALOR SystemCheck")]
    public class SystemCheckAction : FsmStateAction
    {
        private IConfiguration configuration;

        [Inject]
        private ErrorResolver errorresolver;

        /// <summary>
        /// State event to send when result ok
        /// </summary>
        [UIHint(UIHint.Variable)]
        public FsmEvent eventContinue;

        /// <summary>
        /// State event to send when result error
        /// </summary>
        [UIHint(UIHint.Variable)]
        public FsmEvent eventError;

        /// <summary>
        /// Variable with the result to view in the popup
        /// </summary>
        [HutongGames.PlayMaker.Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;

        protected IExtendedLogger logger = LogManager.Instance.GetLogger();
        /// <summary>
        /// The type name, used as the tag for the start and success log lines.
        /// </summary>
        private readonly string logTag = typeof(SystemCheckAction).ToString();
        [Inject]
        public void PostInject(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Method called when the state gets active
        /// </summary>
        public override void OnEnter()
		{
			base.OnEnter();
            ExecuteSystemCheckOperation();
		}

        private void ExecuteSystemCheckOperation()
        {
            float startSystemCheckTime = Time.time;
            logger.Log(logTag, ">>>>>>>>>Starts systemCheck<<<<<<<<<");
            WS ws = new SystemCheckWS(this.configuration, this.errorresolver);
            WSResult result = ws.SynchronousExecution();
            // Code 0 or below takes the success branch. Code 1 is logged as an error but falls
            // through to continue. Code 2 or above goes on to the popup branch.
            if (result.GetReturnCode() > 0)
            {
                logger.LogError(
				   "SystemCheck.result:"
				   + result.GetReturnCode()
				   + ", SystemCheck.message"
				   + result.GetErrorMessage(), "ERROR de systemCheck ");
                if (result.GetReturnCode() > 1)
                {  
                    logger.Log("SystemCheck: Wrong installation");
                    // The popup's title is "ERROR: " + result message + "." + code, for example
                    // "ERROR: msg.2", and its message is the result message alone.
                    PopUpData p = ScriptableObject.CreateInstance<PopUpData>();
                    p.title = "ERROR: " + result.GetResultMessage() + "." + result.GetReturnCode();
                    p.message = result.GetResultMessage();
                    // The variable is looked up by name in this FSM's own variables, so the popup
                    // data lands in the variable with that name.
                    this.Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = p;
                    
                    if (ObjectUtil.IsNotNull(this.eventError))
                    {
                        this.Fsm.Event(this.eventError);
                    }
                    // Returns without calling Finish, so the action stays active after eventError
                    // is sent, or with no event at all if eventError is unset.
                    return;
                }
            }
            else
            {
                logger.Log(logTag, "Operation ValidateAction successfull");
                // Only logs the event name here. The event itself is sent below, on a path shared
                // with return code 1.
                if (null != this.eventContinue)
                {
                    logger.Log(logTag, "Raise " + this.eventContinue.Name);
                }
            }

            
            // Reached on success and on return code 1.
            logger.Log(">>>>>>>>>Ends systemCheck (the process took " + (Time.time - startSystemCheckTime) + " seconds)");
            if (ObjectUtil.IsNotNull(this.eventContinue))
            {
                this.Fsm.Event(this.eventContinue);
            }
            Finish();
        }
    }
}
