using HutongGames.PlayMaker;
using TellaDor.Factories;
using TellaDor.Services;
using TellaDor.UI;
using TellaDor.UI.Components;
using TellaDor.UI.Factories;
using TellaDor.UI.Home;
using TellaDor.UI.Injectors;
using TellaDor.Vehicles;
using UnityEngine;
using DG.Tweening;
using Rewired;
using TellaDor.UI.Fade.Camera;
using UnityEngine.UI;
using Zenject;
using TellaDor.PlayMaker;
using TellaDor.PlayMaker.Events;
using TellaDor.Events;
using TellaDor.UI.Audio.GUI;
using TellaDor.UI.Audio;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Runs the session batch synchronously on entry and finishes straight away; it raises no event
    /// of its own.
    /// </summary>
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
