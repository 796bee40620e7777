/*
 * Runs the SimFleet system validation and turns its three results (hardware id, serial number and
 * sim check) into an FSM outcome. Each result handler unsubscribes itself, records success in its
 * own flag and calls TryValidate, which goes ahead only once all three flags are set, so the
 * results may arrive in any order. A failure instead builds a PopUpData with the error codes,
 * stores it in the FSM variable named by storeInteropResultsIn and raises eventError. On full
 * success the simulator details go into storeSimulatorInfo, the logger is closed and eventContinue
 * is raised.
 */
using TellaDor.HUD;
using Zenject;
using HutongGames.PlayMaker;
using Rewired;
using TellaDor.Factories;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.SceneManagement;
using TellaDor.Log;


namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("SMK SimFleet")]
    public class CheckSimAction : SimFleetFsmStateAction
    {
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmEvent eventContinue;

        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        public FsmEvent eventError;

        public FsmObject storeSimulatorInfo;

        [HutongGames.PlayMaker.Tooltip("Variable with the result to view in the popup")]
        public FsmObject storeInteropResultsIn;

        /// <summary>
        /// One flag per result; each is set only on success and is never cleared in this class.
        /// </summary>
        private bool hwidValidated = false;
        private bool serialnumberValidated = false;
        private bool checksimValidated = false;
        private readonly string logTag = typeof(CheckSimAction).ToString();


        public override void ExecuteSimFleetOperation()
        {
            logger.Log(logTag, "Executing SimFleet Operation: CheckSim");

            // The handlers are attached before the validation call so that results raised while
            // the call runs are not missed.
            simFleetService.OnHWIdResult += HandleHWIDResult;
            simFleetService.OnSerialNumberResult += HandleSerialNumberResult;
            simFleetService.OnCheckSimResult += HandleCheckSimResult;

            simFleetService.SynchronousValidateSystem();
        }

        private void HandleHWIDResult(WSResult result)
        {
            // Unsubscribing first makes each handler run at most once per subscription.
            simFleetService.OnHWIdResult -= HandleHWIDResult;

            // The hardware id and serial number results fail on GetHasToInterrupt, whereas the
            // check-sim result fails on IsError.
            if (result.GetHasToInterrupt())
            {
                logger.LogError(logTag, "Operation HandleHWIDResult failed");
                logger.Log(logTag, "Raise " + eventError.Name);

                var popup = ScriptableObject.CreateInstance<PopUpData>();
                
                // The title joins the group and return codes: group 3 and return 12 give "ERROR:
                // 3.12".
                popup.title = "ERROR: " + result.GetGroupErrorCode() + "." + result.GetReturnCode();
                popup.message = result.GetResultMessage();
                // The variable is found by the name of storeInteropResultsIn in this FSM's
                // variable table and written there.
                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popup;
                Fsm.Event(eventError);
            }
            else
            {
                hwidValidated = true;
                TryValidate();
            }

        }

        private void HandleSerialNumberResult(WSResult result)
        {
            simFleetService.OnSerialNumberResult -= HandleSerialNumberResult;

            if (result.GetHasToInterrupt())
            {
                logger.LogError(logTag, "Operation HandleSerialNumberResult failed");
                logger.Log(logTag, "Raise " + eventError.Name);

                var popup = ScriptableObject.CreateInstance<PopUpData>();

                popup.title = "ERROR: " + result.GetGroupErrorCode() + "." + result.GetReturnCode();
                popup.message = result.GetResultMessage();
                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popup;
                Fsm.Event(eventError);
            }
            else
            {
                serialnumberValidated = true;
                TryValidate();
            }
        }

        private void HandleCheckSimResult(WSResult result)
        {
            simFleetService.OnCheckSimResult -= HandleCheckSimResult;

            if (result.IsError())
            {
                logger.LogError(logTag, "Operation HandleCheckSimResult failed");
                logger.Log(logTag, "Raise " + eventError.Name);

                var popup = ScriptableObject.CreateInstance<PopUpData>();

                popup.title = "ERROR: " + result.GetGroupErrorCode() + "." + result.GetReturnCode();
                popup.message = result.GetResultMessage();
                Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popup;
                Fsm.Event(eventError);
            }
            else
            {
                checksimValidated = true;
                TryValidate();
            }
        }

        private void TryValidate()
        {
            // A failed result leaves its flag false, so eventContinue is never raised after an
            // error.
            if (hwidValidated && serialnumberValidated && checksimValidated)
            {
                // Store the simulator info in variable
                SimulatorInfo simulatorInfo = ScriptableObject.CreateInstance<SimulatorInfo>();
                simulatorInfo.HWID        = simFleetService.HWID;
                simulatorInfo.SerialNumber= simFleetService.SerialNumber;
                simulatorInfo.IP          = simFleetService.IP;
                storeSimulatorInfo.Value  = simulatorInfo;

                logger.Log(logTag, "Operation ValidateAction successfull");
                logger.Log(logTag, "Raise " + eventContinue.Name);

                logger.HWID = simulatorInfo.HWID;   // Ensure we can close the log file
                // The logger is closed before eventContinue is raised.
                logger.CloseLogger();

                Fsm.Event(eventContinue);
            }
        }
    }
}
