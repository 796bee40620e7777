// Stand-in for PlayMaker's HutongGames.PlayMaker.FsmOwnerDefault: the FSM's own GameObject, or
// the one held by an FsmGameObject (Fsm.GetOwnerDefaultTarget resolves it).
namespace HutongGames.PlayMaker
{
    internal enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    public class FsmOwnerDefault
    {
        internal OwnerDefaultOption OwnerOption { get; set; }

        internal FsmGameObject GameObject { get; set; }
    }
}
