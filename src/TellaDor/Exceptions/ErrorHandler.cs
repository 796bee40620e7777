/*
 * Turns an error group and code into a pop-up, shown through the simulator's PlayMaker state
 * machine, and into a remote log entry. The FSM is created lazily on the first error and then
 * reused. hwid and serial are read once at construction and attached to every log entry.
 */
using System;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;
using SMKCOM;
using UnityEngine;

namespace TellaDor.Exceptions
{
    public class ErrorHandler : IErrorHandler
    {
        readonly ProductFsmFactory fsmFactory;
        readonly ErrorResolver errorResolver;
        readonly ILocalizationService localization;
        readonly IContextService context;
        private readonly string hwid;
        private readonly string serial;

        PlayMakerFSM fsm;

        public ErrorHandler(ProductFsmFactory factory, ErrorResolver errorResolver, ILocalizationService loc, IContextService context)
        {
            fsmFactory = factory;
            this.errorResolver = errorResolver;
            this.localization = loc;
            this.context = context;
            hwid = context.GetVariableValue<string>("Simulator_HWID");
            serial = context.GetVariableValue<string>("Simulator_Serial_Number");
        }

        public void RaiseError(int errGroup, int errCode, string exceptionMessage)
        {
            if (fsm == null)
                fsm = fsmFactory.CreateSimulatorFsm().GetComponent<PlayMakerFSM>();

            var descriptor = errorResolver.GetErrorDescriptor(errGroup, errCode, exceptionMessage);

            var p = ScriptableObject.CreateInstance<PopUpData>();

            // Errors that must interrupt execution get a pop-up with no buttons; all others get
            // one.
            p.buttons = descriptor.MustInterrupExecution ? 0 : 1;
            p.message = string.Format("{0} [{1}.{2}] \n {3} \n {4}", localization.Get("error_code"),
                errGroup, errCode, descriptor.ErrorMessage, descriptor.TechMessage);
            p.title = "Error";

            // While the FSM is already in its Error state, a new error is dropped: no pop-up
            // update, no event and no log entry.
            if (fsm.ActiveStateName == "Error")
                return;

            var fsmObject = fsm.FsmVariables.GetFsmObject("gLoginError");

            if (fsmObject != null)
                fsmObject.Value = p;

            fsm.SendEvent("gOnError");
            GROUP_TAGS gTag = (GROUP_TAGS)errGroup;
            // The group number is cast to GROUP_TAGS and its name sent as the tag; the timestamp
            // is local time formatted as yyyyMMddHHmmss.
            LOG.sendLog(serial, hwid, "Exception", p.message, string.Format("{0:yyyyMMddHHmmss}",
                      DateTime.Now), gTag.ToString(), true);
        }
    } 
}
