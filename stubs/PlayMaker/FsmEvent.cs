// Stand-in for PlayMaker's HutongGames.PlayMaker.FsmEvent: an event named in transitions. Events
// match by name; an FSM hands out one instance per name (Fsm.GetEvent).
namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        /// <summary>Sent by an FSM when every action of its active state has finished.</summary>
        internal const string FinishedName = "FINISHED";

        internal FsmEvent(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static bool IsNullOrEmpty(FsmEvent fsmEvent)
        {
            return fsmEvent == null || string.IsNullOrEmpty(fsmEvent.Name);
        }
    }
}
