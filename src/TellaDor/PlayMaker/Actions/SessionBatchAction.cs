/*
 * Runs SMKsessionBatch.RunSessionBatch when the state is entered and finishes in the same call, so
 * the FSM moves on as soon as that call returns.
 */
using HutongGames.PlayMaker;
using TellaDor.Factories;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using Zenject;
using TellaDor.PlayMaker;

namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("SMK SimFleet")]
    public class SessionBatchAction : FsmStateAction
    {

        public override void OnEnter()
        {
            base.OnEnter();
            SMKsessionBatch.RunSessionBatch();
            Finish();
        }
    }
}
