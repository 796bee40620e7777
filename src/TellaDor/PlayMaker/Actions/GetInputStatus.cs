/*
 * Stores the button state that the input service reports for one input action into the status FSM
 * bool, once on enter or every frame when everyFrame is set. The action is chosen by an integer id
 * that the editor picks from the RewiredActions list.
 */
using HutongGames.PlayMaker;
using Rewired;
using TellaDor.Services;
using Zenject;
using TellaDor.Vehicles;

namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("User Vehicle")]
    [HutongGames.PlayMaker.Tooltip("Gets the security belt status of the User Vehicle and store it in a Bool Variable")]
    public class GetInputStatus : HutongGames.PlayMaker.FsmStateAction
    {
        [HutongGames.PlayMaker.UIHint(HutongGames.PlayMaker.UIHint.Variable)]
        [HutongGames.PlayMaker.RequiredField]
        public HutongGames.PlayMaker.FsmBool status;


        /// <summary>
        /// Holds an action id, which is passed straight to GetButton.
        /// </summary>
        [ActionIdProperty(typeof(RewiredActions))]
        public HutongGames.PlayMaker.FsmInt input;

        IInputService inputService;



        [HutongGames.PlayMaker.Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IInputService inputService)
        {
            this.inputService = inputService;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            DoGetInput();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetInput();
        }

        public void DoGetInput()
        {
            // Skipped while the input service is missing or not ready, which leaves status
            // unchanged.
            if (ObjectUtil.IsNotNull(inputService) && inputService.IsServiceReady)
            {
               status.Value = inputService.GetButton(input.Value);
            }
        }
    }
}
