// Stand-in for PlayMaker's HutongGames.PlayMaker.FsmEventTarget: where Fsm.Event(target, event)
// delivers an event (this FSM, the FSMs of a GameObject, or every FSM).
namespace HutongGames.PlayMaker
{
    public class FsmEventTarget
    {
        internal enum EventTarget
        {
            /// <summary>The sending FSM.</summary>
            Self,
            /// <summary>Every FSM on gameObject (and its children with sendToChildren).</summary>
            GameObject,
            /// <summary>The FSMs named fsmName on gameObject.</summary>
            GameObjectFSM,
            /// <summary>Every enabled FSM (but the sender with excludeSelf).</summary>
            BroadcastAll
        }

        internal EventTarget target;
        internal FsmOwnerDefault gameObject = new FsmOwnerDefault();
        internal string fsmName = string.Empty;
        internal bool sendToChildren;
        internal bool excludeSelf;
    }
}
