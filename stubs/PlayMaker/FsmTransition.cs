// Stand-in for PlayMaker's HutongGames.PlayMaker.FsmTransition: on an event, go to a state.
namespace HutongGames.PlayMaker
{
    internal class FsmTransition
    {
        public FsmEvent FsmEvent { get; set; }

        public string ToState { get; set; }
    }
}
