/*
 * On state entry sets the user environment variable InstallButtonImplemented to True, then asks
 * the configuration whether another simulator instance is running. If so, ShowPopups looks for a
 * second process with this product's name and, failing that, for any process in the configured
 * list of external executables. It fills popup data into the matching FSM object variable and
 * sends eventError or eventWarn. The action finishes in the same frame on every path.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Log;
using TellaDor.Services;
using TellaDor.Configuration;

namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("JALTALOR GUIService")]
    public class InstanceControllerAction : GUIFsmStateAction {

        // ######################## INJECTION ########################

        [Zenject.Inject]
        ILocalizationService _localization;

        [Zenject.Inject]
        IConfiguration _configuration;

        // ############ PPB Variables ################################

        public FsmObject SimulatorExecData;

        public FsmObject ExternalExecData;


        [UIHint(UIHint.FsmEvent)]
        public FsmEvent eventError;

        [UIHint(UIHint.FsmEvent)]
        public FsmEvent eventWarn;




        public override void OnEnter() {
            base.OnEnter();

            ConfigureUserInstallation();

            // If no other instance is reported, no process scan is made.
            if (_configuration.IsOtherSimulatorInstanceRunning)
                ShowPopups();
            else
                Finish();
        }

        /// <summary>
        /// Sets the value of the install button to true do it can work in all installed buildings
        /// </summary>
        void ConfigureUserInstallation() {

            System.Environment.SetEnvironmentVariable("InstallButtonImplemented", System.Boolean.TrueString, EnvironmentVariableTarget.User);
        }




        /// <summary>
        /// A second process with this product name sends eventError. Otherwise, if any of the
        /// listed external executables is running, eventWarn is sent. The popup data goes into
        /// the matching FSM variable before each event.
        /// </summary>
        void ShowPopups() {
            // The count includes this process, so more than one means a second copy is running.
            if (Process.GetProcessesByName(Application.productName).Length > 1) {
                this.logger.LogError(this.logTag, Application.productName + " is already running in the computer");
                PopUpData PopUpData = ScriptableObject.CreateInstance<PopUpData>();

                PopUpData.title = _localization.Get("hud_not_available_title") + ": 8.24";
                PopUpData.message = _localization.Get("Texercise_aux_17_4");
                // The variable is looked up by the name of the SimulatorExecData field, so the FSM
                // must hold an object variable with that name.
                Fsm.Variables.GetFsmObject(SimulatorExecData.Name).Value = PopUpData;
                Fsm.Event(eventError);
            }
            else {
                ArrayList procList = new ArrayList();

                // Every listed name that matches at least one running process is collected.
                foreach (string ee in ConfigurationExternalExecutables.EXECUTABLE_NAMES) {
                    if (Process.GetProcessesByName(ee).Length > 0)
                        procList.Add(ee);
                }

                // Finding no listed programs ends without any event or popup data.
                if (procList.Count > 0) {
                    // The list is turned into a string array so the names can be joined with
                    // commas, both in the log and in the popup message.
                    this.logger.LogError(this.logTag, "There incompatible processes running on the computer:  " + String.Join(",", (string[])procList.ToArray(Type.GetType("System.String"))));
                    PopUpData PopUpData = ScriptableObject.CreateInstance<PopUpData>();

                    PopUpData.title = _localization.Get("hud_not_available_title") + ": 8.24";
                    PopUpData.message = _localization.Get("sms_project_multiple_instances") + " " + String.Join(",", (string[])procList.ToArray(Type.GetType("System.String")));
                    Fsm.Variables.GetFsmObject(ExternalExecData.Name).Value = PopUpData;
                    Fsm.Event(eventWarn);
                }
            }

            // Finish runs after any event sent above.
            Finish();
        }

    }
}

/// <summary>
/// Holds a process name and its id.
/// </summary>
class Proc {
    public string Name;
    public int Pid;

    public Proc() {

    }
}
