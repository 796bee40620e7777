// Stand-in for PlayMaker's built-in action HutongGames.PlayMaker.Actions.FloatCompare: sends equal
// when the two floats differ by no more than the tolerance, else lessThan or greaterThan (the first
// float against the second), once or every frame.
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class FloatCompare : FsmStateAction
    {
        public FsmFloat float1;
        public FsmFloat float2;
        public FsmFloat tolerance;
        public FsmEvent equal;
        public FsmEvent lessThan;
        public FsmEvent greaterThan;
        public bool everyFrame;

        public override void Reset()
        {
            float1 = 0f;
            float2 = 0f;
            tolerance = 0f;
            equal = null;
            lessThan = null;
            greaterThan = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            DoCompare();
            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            DoCompare();
        }

        private void DoCompare()
        {
            if (Mathf.Abs(float1.Value - float2.Value) <= tolerance.Value)
                Fsm.Event(equal);
            else if (float1.Value < float2.Value)
                Fsm.Event(lessThan);
            else
                Fsm.Event(greaterThan);
        }
    }
}
