// Stand-in for PlayMaker's HutongGames.PlayMaker.FsmVar: names an FSM variable of any type.
namespace HutongGames.PlayMaker
{
    public class FsmVar
    {
        public string variableName = string.Empty;
    }
}
