using TellaDor.HUD.DataObject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Builds the ID form's screen data (CPFScreenData): the event of this FSM raised when the
    /// number is read and the name of this FSM's string that receives it, then finishes.
    /// </summary>
    [ActionCategory("JALTALOR GUIService")]
    [Tooltip("Screen data of the ID-number form")]
    public class CPFToScreenData : FsmStateAction
    {
        #region public properties
        public FsmEvent CPFReadEvent;

        [UIHint(UIHint.FsmString)]
        public FsmString CPFStringContainer;

        public bool IsStudent;

        public FsmObject ScreenDataContainer;
        #endregion

        public override void OnEnter()
        {
            CPFScreenData screenData = new CPFScreenData(CPFReadEvent.Name, CPFStringContainer.Name);
            screenData.IsStudent = IsStudent;
            ScreenDataContainer.Value = screenData;
            Finish();
        }
    }
}
