// Stand-in for PlayMaker's built-in action HutongGames.PlayMaker.Actions.Wait: after the time in
// seconds (game time, or real time when realTime is set) it finishes and sends finishEvent.
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class Wait : FsmStateAction
    {
        public FsmFloat time;
        public FsmEvent finishEvent;
        public bool realTime;

        private float startTime;

        public override void Reset()
        {
            time = 1f;
            finishEvent = null;
            realTime = false;
        }

        public override void OnEnter()
        {
            if (time.Value <= 0f)
            {
                Finish();
                Fsm.Event(finishEvent);
                return;
            }
            startTime = Now;
        }

        public override void OnUpdate()
        {
            if (Now - startTime >= time.Value)
            {
                Finish();
                Fsm.Event(finishEvent);
            }
        }

        private float Now
        {
            get { return realTime ? Time.realtimeSinceStartup : Time.time; }
        }
    }
}
