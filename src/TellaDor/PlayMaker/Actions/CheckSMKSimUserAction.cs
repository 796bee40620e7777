/*
 * Checks the Windows account name when the state is entered. On a match it builds an error popup,
 * stores it in ErrorMessage and raises InvalidWindowsUserName. The action finishes in the same
 * frame either way.
 */
using TellaDor.Factories;
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Checks if the windows user is the SMKSim user check for ERROR [8.25] Texercise_aux_17_9
    /// </summary>
    [HutongGames.PlayMaker.ActionCategory("SMK SimFleet")]
    public class CheckSMKSimUserAction : HutongGames.PlayMaker.FsmStateAction
    {
        public HutongGames.PlayMaker.FsmEvent InvalidWindowsUserName;
        public HutongGames.PlayMaker.FsmObject ErrorMessage;

        public override void OnEnter()
        {
            base.OnEnter();

            // Lowercasing makes the match case-insensitive, so "SMKSim" and "SMKSIM" both take the
            // branch.
            var username = System.Environment.UserName.ToLower();
            if (username == "smksim")
            {
                var popup = ScriptableObject.CreateInstance<PopUpData>();

                popup.title = "ERROR [8.25]";
                popup.message = "Texercise_aux_17_9";

                ErrorMessage.Value = popup;

                Fsm.Event(InvalidWindowsUserName);
            }
            Finish();
        }
    }
}
