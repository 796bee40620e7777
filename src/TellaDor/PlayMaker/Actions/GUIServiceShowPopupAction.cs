/*
 * Shows a popup through guiService on state entry and turns the user's answer into FSM events.
 * Popup data is taken from the FSM object variable named by popupData, or created empty when that
 * variable holds nothing. The selected buttons are packed into its buttons field before showing.
 */
using HutongGames.PlayMaker;
using System;
using TellaDor.Services;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions{
    [ActionCategory("JALTALOR GUIService")]
    public class GUIServiceShowPopupAction : GUIFsmStateAction{

        public string popupPrefabNameID;
        public POPUP_CLOSE_MODE closeMode = POPUP_CLOSE_MODE.ALL;
		[UIHint(UIHint.FsmEvent)]
		public FsmEvent acceptEvent;
		[UIHint(UIHint.FsmEvent)]
		public FsmEvent cancelEvent;

		public bool showAcceptButton;
		public bool showCancelButton;
		public bool closeOnClick;

		[Tooltip("Variable with the result to view in the popup")]
		public FsmVar popupData;


        public override void OnEnter() {
            base.OnEnter();
            UnityEngine.Object result = Fsm.Variables.GetFsmObject (popupData.variableName).Value;
            // A non-null object of another type makes this cast throw.
            PopUpData data = result != null ? (PopUpData) result : UnityEngine.ScriptableObject.CreateInstance<PopUpData>();

			if (data!=null){
				int accept = showAcceptButton ? 1 : 0;
				int cancel = showCancelButton ? 1 : 0;
				// Bit 1 is accept and bit 2 is cancel: both shown gives 3, cancel only gives 2,
				// and neither gives 0.
				data.buttons = accept | (cancel == 1 ? 2 : 0);
				// An empty prefab ID uses the overload without a prefab name.
				if(string.IsNullOrEmpty(popupPrefabNameID))
					guiService.ShowPopup((IPopupData) data, CloseFunction, closeMode);
				else
					guiService.ShowPopup((IPopupData) data, popupPrefabNameID, CloseFunction, closeMode);
			}
		}

		private bool CloseFunction( string val)
		{
			switch (val)
			{
			case "ACCEPT":
				Fsm.Event(acceptEvent);
				break;
			case "CANCEL":
				Fsm.Event(cancelEvent);
				break;
			// Any other result finishes the action without sending an event.
			default:
				Finish();
				break;
			}
			// Closing happens after the event is sent, and only when closeOnClick is set.
			if (closeOnClick)
				guiService.CloseLastPopup();
			return false;
		}
    }
}
