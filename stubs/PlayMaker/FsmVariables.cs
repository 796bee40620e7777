// Stand-in for PlayMaker's HutongGames.PlayMaker.FsmVariables: an FSM's named variables, looked up
// by name and type (null when the FSM has no variable of that name and type).
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmVariables
    {
        private readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();

        internal void Add(NamedVariable variable)
        {
            variables[variable.Name] = variable;
        }

        internal NamedVariable Find(string name)
        {
            NamedVariable variable;
            return name != null && variables.TryGetValue(name, out variable) ? variable : null;
        }

        public FsmObject GetFsmObject(string name)
        {
            return Find(name) as FsmObject;
        }

        public FsmBool GetFsmBool(string name)
        {
            return Find(name) as FsmBool;
        }

        public FsmString GetFsmString(string name)
        {
            return Find(name) as FsmString;
        }

        public FsmGameObject GetFsmGameObject(string name)
        {
            return Find(name) as FsmGameObject;
        }
    }
}
