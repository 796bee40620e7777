// Stand-in for PlayMaker's HutongGames.PlayMaker.FsmState: a named state with its actions, run in
// order, and its transitions.
namespace HutongGames.PlayMaker
{
    public class FsmState
    {
        internal FsmState(string name)
        {
            Name = name;
            Actions = new FsmStateAction[0];
            Transitions = new FsmTransition[0];
        }

        internal string Name { get; }

        internal Fsm Fsm { get; set; }

        public FsmStateAction[] Actions { get; internal set; }

        internal FsmTransition[] Transitions { get; set; }
    }
}
