/*
 * Shows a progress popup titled with titleLocKey using popupPrefabNameID, then finishes in the
 * same frame, so the state does not wait for the popup to close.
 */
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions{
    [ActionCategory("JALTALOR GUIService")]
    public class GUIServiceShowProgressPopupAction : GUIFsmStateAction{


        public string popupPrefabNameID = "InterludePopupPrefab";
        public string titleLocKey =  "ws_generic_waitingforresponse";



        public override void OnEnter ()
        {
            base.OnEnter();
            PopUpData data = UnityEngine.ScriptableObject.CreateInstance<PopUpData>();
            // The key itself is stored as the title; no localization lookup is done here.
            data.title = titleLocKey;

            // Popups already open are closed, as the generic popup action does by default.
            guiService.ShowPopup (data, popupPrefabNameID, POPUP_CLOSE_MODE.ALL);
            
            Finish();
        }
    }
}
