// Stand-in for PlayMaker's built-in action HutongGames.PlayMaker.Actions.SetBoolValue: writes a value
// into a bool variable, once or every frame.
namespace HutongGames.PlayMaker.Actions
{
    public class SetBoolValue : FsmStateAction
    {
        public FsmBool boolVariable;
        public FsmBool boolValue;
        public bool everyFrame;

        public override void Reset()
        {
            boolVariable = null;
            boolValue = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            boolVariable.Value = boolValue.Value;
            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            boolVariable.Value = boolValue.Value;
        }
    }
}
