using HutongGames.PlayMaker;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Shows the screen of the GUI manager configuration named screenName, handing it the object of
    /// screenData (the screen data the context and login actions fill, e.g. the login's
    /// FreePracticeScreenData), then finishes.
    /// </summary>
    [ActionCategory("JALTALOR GUIService")]
    public class GUIServiceChangeScreenAction : GUIFsmStateAction
    {
        public string screenName;

        public FsmObject screenData;

        public override void OnEnter()
        {
            base.OnEnter();
            guiService.ChangeScreen(screenName, screenData.Value);
            Finish();
        }
    }
}
